using UnityEngine;

namespace Dordaria._Selector
{
    /// <summary>
    /// 箭头抽象基类
    /// </summary>
    public abstract class Arrow : MonoBehaviour
    {
        /// <summary>
        /// 展示箭头，从起点到终点
        /// </summary>
        public abstract void Show(Vector3 start, Vector3 end);
        /// <summary>
        /// 隐藏箭头
        /// </summary>
        public abstract void Hidden();
    }
}
