using System;
using Dallenex.Site.Info.Users;

namespace Dallenex.Site.Info.General {
    /// <summary>
    /// 基础接口
    /// </summary>
    public interface IGeneral : ICommon {
        ///<summary>
        /// 属性:标题
        /// </summary>
        String Title { get; set; }
        ///<summary>
        /// 属性:内容
        /// </summary>
        String Content { get; set; }
        /// <summary>
        /// 属性:发布人
        /// </summary>
        User Author { get; set; }
    }
}
