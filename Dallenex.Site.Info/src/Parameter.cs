using System;

namespace Dallenex.Site.Info {
    /// <summary>
    /// Holds a visit count and its start date; until set they stay 0 and DateTime.MinValue.
    /// </summary>
    public class Parameter {
        /// <summary>
        /// - 开始日期
        /// </summary>
        private DateTime _Start;

        /// <summary>
        /// - 访问数量
        /// </summary>
        private Int64 _Visit;

        /// <summary>
        /// 属性:开始日期
        /// </summary>
        public DateTime Start {
            get { return _Start; }
            set { _Start = value; }
        }
        /// <summary>
        /// 属性:访问数量
        /// </summary>
        public Int64 Visit {
            get { return _Visit; }
            set { _Visit = value; }
        }
    }
}
