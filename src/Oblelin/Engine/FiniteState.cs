namespace Oblelin.Engine
{
    /// <summary>
    /// 状态机
    /// </summary>
    public abstract class FiniteState
    {
        /// <summary>
        /// 进入状态时执行操作
        /// </summary>
        public abstract void OnEnter();

        /// <summary>
        /// 离开状态时执行操作
        /// </summary>
        public abstract void OnLeave();

        /// <summary>
        /// 更新状态执行操作
        /// </summary>
        /// <param name="deltaTime"></param>
        public abstract void OnUpdate(float deltaTime);
        
        /// <summary>
        /// 注册状态时执行操作
        /// </summary>
        public abstract void OnRegister();
        
        /// <summary>
        /// 已经在该状态中时， 再次SwitchState时执行
        /// </summary>
        public virtual void OnRefresh(){}

        /// <summary>
        /// 清理时清理内存
        /// </summary>
        public virtual void OnClear(){}
    }
}
