using System;

namespace Dallenex.Site.Info {
    /// <summary>
    /// Inside Dallenex.Site.Info and its nested namespaces, an unqualified Type resolves to this
    /// class rather than System.Type.
    /// </summary>
    public class Type {
        /// <summary>
        /// Numbered from 1, and each value times ten plus one is that kind's first Status code. For
        /// example, News = 7 gives 71.
        /// </summary>
        public enum Status { 
            /// <summary>
            /// 圈子
            /// </summary>
            Ally=1,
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
            /// 新闻
            /// </summary>
            News,
            /// <summary>
            /// 用户
            /// </summary>
            User
        }
    }
}
