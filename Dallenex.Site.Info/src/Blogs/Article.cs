using System;
using Dallenex.Site.Info.Users;

namespace Dallenex.Site.Info.Blogs {
    /// <summary>
    /// 文章信息
    /// </summary>
    public class Article : ICommon {
        /// <summary>
        /// - 编号
        /// </summary>
        private Int64 _Unique;

        /// <summary>
        /// - 分类
        /// </summary>
        private Category _Category;

        /// <summary>
        /// - 标题
        /// </summary>
        private String _Title;

        /// <summary>
        /// - 简介
        /// </summary>
        private String _Brief;

        /// <summary>
        /// - 内容
        /// </summary>
        private String _Content;

        /// <summary>
        /// - 作者
        /// </summary>
        private User _Author;

        /// <summary>
        /// - 发布IP
        /// </summary>
        private String _Ip;

        /// <summary>
        /// - 阅读数量
        /// </summary>
        private Int64 _Reads;

        /// <summary>
        /// - 评论数量
        /// </summary>
        private Int64 _Comments;

        /// <summary>
        /// - 置顶
        /// </summary>
        private Boolean _Top;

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
        /// 属性:分类
        /// </summary>
        public Category Category {
            // Holds the whole Category object rather than its number, and is null until assigned.
            get { return _Category; }
            set { _Category = value; }
        }
        ///<summary>
        /// 属性:标题
        /// </summary>
        public String Title {
            get { return _Title; }
            set { _Title = value; }
        }
        ///<summary>
        /// 属性:简介
        /// </summary>
        public String Brief {
            get { return _Brief; }
            set { _Brief = value; }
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
            // Holds the full User record, and is null until assigned.
            get { return _Author; }
            set { _Author = value; }
        }
        ///<summary>
        /// 属性:发布IP
        /// </summary>
        public String Ip {
            get { return _Ip; }
            set { _Ip = value; }
        }
        ///<summary>
        /// 属性:阅读数量
        /// </summary>
        public Int64 Reads {
            // The setter takes any Int64, including negatives, and nothing in this class
            // increments it.
            get { return _Reads; }
            set { _Reads = value; }
        }
        ///<summary>
        /// 属性:评论数量
        /// </summary>
        public Int64 Comments {
            // A stored count kept apart from the Comment records that point at this article.
            // Nothing in this class keeps the two in step.
            get { return _Comments; }
            set { _Comments = value; }
        }
        ///<summary>
        /// 属性:置顶
        /// </summary>
        public Boolean Top {
            // Defaults to false, so an article is not pinned unless this is set.
            get { return _Top; }
            set { _Top = value; }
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
            // A Status object rather than a Status.Article value. Nothing here checks that its
            // Unique falls in the article range 21 to 24.
            get { return _Status; }
            set { _Status = value; }
        }
        /// <summary>
        /// 属性:创建时间
        /// </summary>
        public DateTime Create {
            // Create and Modify default to DateTime.MinValue, and neither setter changes the
            // other.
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
