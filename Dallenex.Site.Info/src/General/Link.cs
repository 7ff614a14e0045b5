using System;
using Dallenex.Site.Info.Users;

namespace Dallenex.Site.Info.General {
    /// <summary>
    /// 友情链接
    /// </summary>
    public class Link : ICommon {
        /// <summary>
        /// - 编号
        /// </summary>
        private Int64 _Unique;

        /// <summary>
        /// - 标题
        /// </summary>
        private String _Title;

        /// <summary>
        /// - 地址
        /// </summary>
        private String _Url;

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
        /// 属性:地址
        /// </summary>
        public String Url {
            // Link implements ICommon instead of IGeneral because it has Url in place of Content.
            get { return _Url; }
            set { _Url = value; }
        }
        /// <summary>
        /// 属性:发布人
        /// </summary>
        public User Author {
            // Null until assigned; holds the full User record.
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
            // Link codes are 61 Normal, 62 Expire and 63 Error, but any Status object is accepted.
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
