using System;

namespace Dallenex.Site.Info {
    /// <summary>
    /// 全局编号
    /// </summary>
    public class Unique {
        /// <summary>
        /// - 编号
        /// </summary>
        private Table _Name;

        /// <summary>
        /// - 无序编号
        /// </summary>
        private Int64 _Value;

        /// <summary>
        /// 属性:编号
        /// </summary>
        public Table Name {
            get { return _Name; }
            set { _Name = value; }
        }
        /// <summary>
        /// 属性:无序编号
        /// </summary>
        public Int64 Value {
            // Any Int64 is accepted, and nothing here generates this value or checks it against
            // Name.
            get { return _Value; }
            set { _Value = value; }
        }

        /// <summary>
        /// Members take 0 to 7 in declaration order, so Ally = 0 and User = 7. That is one less
        /// than the matching Type.Status values. The [Unique] rows are named after the members,
        /// so renaming one loses its counter.
        /// </summary>
        public enum Table { 
            /// <summary>
            /// 圈子
            /// </summary>
            Ally,
            /// <summary>
            /// 文章
            /// </summary>
            Article,
            /// <summary>
            /// 广告
            /// </summary>
            Banner,
            /// <summary>
            /// 分类
            /// </summary>
            Category,
            /// <summary>
            /// 评论
            /// </summary>
            Comment,
            /// <summary>
            /// 链接
            /// </summary>
            Link,
            /// <summary>
            /// 新闻公告
            /// </summary>
            News, 
            /// <summary>
            /// 用户
            /// </summary>
            User
        }
    }
}
