using System;
using Dallenex.Site.Info.Allies;

namespace Dallenex.Site.Info.Users {
    /// <summary>
    /// 前台用户
    /// </summary>
    public class User : ICommon{
        /// <summary>
        /// - 编号
        /// </summary>
        private Int64 _Unique;

        /// <summary>
        /// - E-mail 帐号
        /// </summary>
        private String _Username;

        /// <summary>
        /// - 昵称
        /// </summary>
        private String _Nickname;

        /// <summary>
        /// - 密码
        /// </summary>
        private String _Password;

        /// <summary>
        /// - 管理员
        /// </summary>
        private Boolean _Admin;

        /// <summary>
        /// - 渠道代码
        /// </summary>
        private String _Code;

        /// <summary>
        /// - 圈子
        /// </summary>
        private Ally _From;

        /// <summary>
        /// - 邮箱
        /// </summary>
        private String _Email;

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
        /// - 登录次数
        /// </summary>
        private Int64 _Times;

        /// <summary>
        /// - 上次登录
        /// </summary>
        private DateTime _Last;

        /// <summary>
        /// 属性:E-mail 帐号
        /// </summary>
        public String Username {
            // Username and Email are separate strings. Nothing here keeps them equal or checks
            // either format.
            get { return _Username; }
            set { _Username = value; }
        }
        /// <summary>
        /// 属性:昵称
        /// </summary>
        public String Nickname {
            get { return _Nickname; }
            set { _Nickname = value; }
        }
        /// <summary>
        /// 属性:密码
        /// </summary>
        public String Password {
            get { return _Password; }
            set { _Password = value; }
        }
        /// <summary>
        /// 属性:管理员
        /// </summary>
        public Boolean Admin {
            // Defaults to false, so admin rights need an explicit set.
            get { return _Admin; }
            set { _Admin = value; }
        }
        /// <summary>
        /// 属性:渠道代码
        /// </summary>
        public String Code {
            // A free-form string with no format checked here.
            get { return _Code; }
            set { _Code = value; }
        }
        /// <summary>
        /// 属性:圈子
        /// </summary>
        public Ally From {
            // Holds the full Ally record the user is tied to, and is null until assigned.
            get { return _From; }
            set { _From = value; }
        }
        ///<summary>
        /// 属性:邮箱
        /// </summary>
        public String Email {
            get { return _Email; }
            set { _Email = value; }
        }
        /// <summary>
        /// 属性:登录次数
        /// </summary>
        public Int64 Times {
            // A plain counter with no range check, and nothing in this class increments it.
            get { return _Times; }
            set { _Times = value; }
        }
        /// <summary>
        /// 属性:上次登录
        /// </summary>
        public DateTime Last {
            // Stays DateTime.MinValue until set, so a user never updated reads as year 1.
            get { return _Last; }
            set { _Last = value; }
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
            // User codes are 81 Normal, 82 Validation, 83 Suicide, 84 Lock and 85 Delete, but any
            // Status object can be assigned.
            get { return _Status; }
            set { _Status = value; }
        }
        /// <summary>
        /// 属性:创建时间
        /// </summary>
        public DateTime Create {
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
