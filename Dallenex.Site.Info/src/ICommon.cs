using System;

namespace Dallenex.Site.Info {
    /// <summary>
    /// 基础接口
    /// </summary>
    public interface ICommon {
        /// <summary>
        /// 属性:编号
        /// </summary>
        Int64 Unique { get; set; }
        /// <summary>
        /// 属性:状态
        /// </summary>
        Status Status { get; set; }
        /// <summary>
        /// 属性:创建时间
        /// </summary>
        DateTime Create { get; set; }
        /// <summary>
        /// 属性:修改时间
        /// </summary>
        DateTime Modify { get; set; }
    }
}
