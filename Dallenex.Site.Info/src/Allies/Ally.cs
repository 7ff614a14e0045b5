using System;

namespace Dallenex.Site.Info.Allies {
    /// <summary>
    /// 圈子
    /// </summary>
    public class Ally : ICommon{
        /// <summary>
        /// - 编号
        /// </summary>
        private Int64 _Unique;

        /// <summary>
        /// - 名称
        /// </summary>
        private String _Name;

        /// <summary>
        /// - 域名
        /// </summary>
        private String _Homepage;

        /// <summary>
        /// - 备注
        /// </summary>
        private String _Remark;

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
        /// 属性:名称
        /// </summary>
        public String Name {
            get { return _Name; }
            set { _Name = value; }
        }
        /// <summary>
        /// 属性:域名
        /// </summary>
        public String Homepage {
            // A plain string, with nothing here checking that it holds a domain name.
            get { return _Homepage; }
            set { _Homepage = value; }
        }
        /// <summary>
        /// 属性:备注
        /// </summary>
        public String Remark {
            get { return _Remark; }
            set { _Remark = value; }
        }
        /// <summary>
        /// 属性:编号
        /// </summary>
        public Int64 Unique {
            // Drawn from the Unique.Table.Ally series, though any Int64 is accepted.
            get { return _Unique; }
            set { _Unique = value; }
        }
        /// <summary>
        /// 属性:状态
        /// </summary>
        public Status Status {
            // Ally codes are 11 Normal, 12 Validation, 13 Suicide, 14 Lock and 15 Delete, but the
            // property takes any Status object.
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
