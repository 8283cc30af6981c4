using UnityEngine;

/// <summary>
/// 按钮事件的基类；GameButtonEvent 的暂停、恢复、重新开始和回到首页都在子类里。
/// </summary>
public class ButtonEvent : MonoBehaviour
{
}
