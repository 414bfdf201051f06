/**
static icon：
场景中不需要移动的静态对象，勾选Static，这样才可以合并,如果只是改变static,合并之后的mesh还是会缓存起来，需要把缓存文件删除重新编译sharedmesh不会起作用
动态批处理：typically包含10到900个顶点属性的网格，否则只能用静态批处理。
既然动态批处理也起作用，为什么还要静态批处理呢？
	1.动态合并最大顶点数受平台和摄像机影响并且会消耗cpu
	2.静态批处理和动态批处理不能用在相同的物体上
	3.静态批处理时会消耗内存赋值动态处理后的mesh


pvp之间的mesh是不会合并的
**/
using UnityEngine;

public class CombineStatic:MonoBehaviour
{
    /// <summary>
    /// Runs in Awake, so only children present and marked Static at that moment are combined.
    /// Afterwards they move only together with this root.
    /// </summary>
    void Awake() {
        StaticBatchingUtility.Combine(this.gameObject);
    }
}
