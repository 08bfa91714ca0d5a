namespace VCNL36758.Proximity.TabControl
{
    /// <summary>
    /// 接近传感器子视图类型
    /// </summary>
    public enum ProxSubView
    {
        /// <summary>
        /// 基本功能
        /// </summary>
        Basic = 0,
        
        /// <summary>
        /// 探测关闭
        /// </summary>
        Detector = 1,
        
        /// <summary>
        /// 测量范围，发射脉冲电流
        /// </summary>
        Emitter = 2,
        
        /// <summary>
        /// 测量积分时间，发射脉冲时间
        /// </summary>
        Measurement = 3,
        
        /// <summary>
        /// 中断回调
        /// </summary>
        Interrupt = 4,
        
        /// <summary>
        /// 日光抵消
        /// </summary>
        Sunlight = 5,
        
        /// <summary>
        /// 串扰值抵消
        /// </summary>
        Cancellation = 6,
    }
}
