using Ixtelin.SystemOptimize;
using System;

namespace Ixtelin.SystemOptimize.Events
{
    /// <summary>
    /// 系统优化器状态事件的参数
    /// </summary>
    public class SystemOptimizeStateArgs : EventArgs
    {
        /// <summary>
        /// 创建新实例
        /// </summary>
        /// <param name="state">系统优化器的状态</param>
        public SystemOptimizeStateArgs(SystemOptimizeStates state)
        {
            // The state is assigned only here, so each event argument keeps the state it was
            // raised with.
            State = state;
        }

        /// <summary>
        /// 获取系统优化器当前的状态
        /// </summary>
        public SystemOptimizeStates State { get; private set; }
    }
}
