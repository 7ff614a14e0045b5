using System;
using Dallenex.Site.Info.Users;

namespace Dallenex.Site.Info.Blogs {
    /// <summary>
    /// 评论信息
    /// </summary>
    public class Comment : ICommon {
        /// <summary>
        /// - 编号
        /// </summary>
        private Int64 _Unique;

        /// <summary>
        /// - 文章
        /// </summary>
        private Article _Article;

        /// <summary>
        /// - 标题
        /// </summary>
        private String _Title;

        /// <summary>
        /// - 内容
        /// </summary>
        private String _Content;

        /// <summary>
        /// - 作者
        /// </summary>
        private User _Author;

        /// <summary>
        /// - 游客名字
        /// </summary>
        private String _Visitor;

        /// <summary>
        /// - 发布IP
        /// </summary>
        private String _Ip;

        /// <summary>
        /// - 状态
        /// </summary>
        private Status _Status;

        /// <summary>
        /// - 创建时间
        /// </summary>
        private DateTime _Create;

        /// <summary>
        /// - 修改时间
        /// </summary>
        private DateTime _Modify;

        /// <summary>
        /// 属性:文章
        /// </summary>
        public Article Article {
            // Back-reference to the article, null until assigned. Setting it does not change
            // Article.Comments.
            get { return _Article; }
            set { _Article = value; }
        }
        ///<summary>
        /// 属性:标题
        /// </summary>
        public String Title {
            get { return _Title; }
            set { _Title = value; }
        }
        ///<summary>
        /// 属性:内容
        /// </summary>
        public String Content {
            get { return _Content; }
            set { _Content = value; }
        }
        /// <summary>
        /// 属性:作者
        /// </summary>
        public User Author {
            // Author and Visitor are separate fields. Nothing here requires either one, forbids
            // both, or checks their contents.
            get { return _Author; }
            set { _Author = value; }
        }
        ///<summary>
        /// 属性:游客名字
        /// </summary>
        public String Visitor {
            get { return _Visitor; }
            set { _Visitor = value; }
        }
        ///<summary>
        /// 属性:发布IP
        /// </summary>
        public String Ip {
            // Kept as a plain string with no address format check.
            get { return _Ip; }
            set { _Ip = value; }
        }
        /// <summary>
        /// 属性:编号
        /// </summary>
        public Int64 Unique {
            get { return _Unique; }
            set { _Unique = value; }
        }
        /// <summary>
        /// 属性:状态
        /// </summary>
        public Status Status {
            // Comment codes are 51 Normal, 52 Suicide, 53 Hide and 54 Delete, but any Status
            // object can be assigned.
            get { return _Status; }
            set { _Status = value; }
        }
        /// <summary>
        /// 属性:创建时间
        /// </summary>
        public DateTime Create {
            // Create and Modify default to DateTime.MinValue and are set independently.
            get { return _Create; }
            set { _Create = value; }
        }
        /// <summary>
        /// 属性:修改时间
        /// </summary>
        public DateTime Modify {
            get { return _Modify; }
            set { _Modify = value; }
        }
    }
}
