using System;
using Dallenex.Site.Info.Users;

namespace Dallenex.Site.Info.General {
    /// <summary>
    /// 新闻公告
    /// </summary>
    public class News : IGeneral {
        /// <summary>
        /// - 编号
        /// </summary>
        private Int64 _Unique;

        /// <summary>
        /// - 标题
        /// </summary>
        private String _Title;

        /// <summary>
        /// - 内容
        /// </summary>
        private String _Content;

        /// <summary>
        /// - 发布人
        /// </summary>
        private User _Author;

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
            // Content is an unchecked string that may be null.
            get { return _Content; }
            set { _Content = value; }
        }
        /// <summary>
        /// 属性:发布人
        /// </summary>
        public User Author {
            // Null until assigned. News and Banner share this same Title, Content and Author shape
            // through IGeneral.
            get { return _Author; }
            set { _Author = value; }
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
            // News codes are 71 Normal and 72 Expire, but this property accepts any Status object.
            get { return _Status; }
            set { _Status = value; }
        }
        /// <summary>
        /// 属性:创建时间
        /// </summary>
        public DateTime Create {
            // Defaults to DateTime.MinValue, so a record never given a time reads as year 1.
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
