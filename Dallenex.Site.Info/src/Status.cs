using System;

namespace Dallenex.Site.Info {
    /// <summary>
    /// 业务状态
    /// </summary>
    public class Status {
        /// <summary>
        /// - 编号
        /// </summary>
        private Int64 _Unique;

        /// <summary>
        /// - 名称
        /// </summary>
        private String _Name;

        /// <summary>
        /// - 描述
        /// </summary>
        private String _Remark;

        /// <summary>
        /// 属性:编号
        /// </summary>
        public Int64 Unique {
            // Holds one of the numeric codes below, such as 21 for a normal article. Nothing here
            // ties the value to any one of the enums.
            get { return _Unique; }
            set { _Unique = value; }
        }
        /// <summary>
        /// 属性:名称
        /// </summary>
        public String Name {
            get { return _Name; }
            set { _Name = value; }
        }
        /// <summary>
        /// 属性:描述
        /// </summary>
        public String Remark {
            get { return _Remark; }
            set { _Remark = value; }
        }

        /// <summary>
        /// [Ally] 圈子
        /// </summary>
        public enum Ally { 
            /// <summary>
            /// Each kind's codes start at its Type.Status value times ten plus one. For example,
            /// Ally = 1 gives 11, and the remaining members follow as 12 to 15.
            /// </summary>
            Normal=11, Validation, Suicide, Lock, Delete
        }
        /// <summary>
        /// [Article] 文章
        /// </summary>
        public enum Article {
            /// <summary>
            /// After Normal the members count up by one, so inserting a member in the middle shifts
            /// every later code. Codes already stored would then no longer match.
            /// </summary>
            Normal = 21, Suicide, Hide, Delete
        }
        /// <summary>
        /// [Banner] 广告
        /// </summary>
        public enum Banner { 
            Normal=31, Expire
        }
        /// <summary>
        /// [Category] 分类
        /// </summary>
        public enum Category {
            Normal = 41, Hide, Delete
        }
        /// <summary>
        /// [Comment] 评论
        /// </summary>
        public enum Comment {
            Normal = 51, Suicide, Hide, Delete
        }
        /// <summary>
        /// [Link] 链接
        /// </summary>
        public enum Link {
            Normal = 61, Expire, Error
        }
        /// <summary>
        /// [News] 公告
        /// </summary>
        public enum News {
            Normal = 71, Expire
        }
        /// <summary>
        /// [User] 用户
        /// </summary>
        public enum User {
            /// <summary>
            /// User = 8 gives 81 to 85. Each kind has room for nine codes before it reaches the
            /// next kind's base, so a tenth member would reuse another kind's number.
            /// </summary>
            Normal = 81, Validation, Suicide, Lock, Delete
        }
    }
}
