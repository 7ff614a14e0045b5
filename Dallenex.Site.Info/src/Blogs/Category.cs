using System;

namespace Dallenex.Site.Info.Blogs {
    /// <summary>
    /// 文章分类
    /// </summary>
    public class Category : ICommon {
        /// <summary>
        /// - 编号
        /// </summary>
        private Int64 _Unique;

        /// <summary>
        /// - 名称
        /// </summary>
        private String _Name;

        /// <summary>
        /// - 问候语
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
        /// 属性:问候语
        /// </summary>
        public String Remark {
            // Holds the greeting text, which may be null.
            get { return _Remark; }
            set { _Remark = value; }
        }
        /// <summary>
        /// 属性:编号
        /// </summary>
        public Int64 Unique {
            // Numbered from the Unique.Table.Category series, though any Int64 is accepted.
            get { return _Unique; }
            set { _Unique = value; }
        }
        /// <summary>
        /// 属性:状态
        /// </summary>
        public Status Status {
            // Category codes are 41 Normal, 42 Hide and 43 Delete, and nothing here stops another
            // kind's Status from being assigned.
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
