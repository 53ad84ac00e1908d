using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Live2D motion debug panel (Prefabs/Pref_DbgMotion), made only when LAppDefine.DEBUG_MOTION is
/// set: the "debug" motion number (counted from 1) and the serial-play button's label.
/// </summary>
public class CZL2DDebug : MonoBehaviour
{
    public int DebugMotionNo = 1;

    private bool m_bSerial = false;

    /// <summary>
    /// 連続再生ボタンの表示を切り替えます
    /// </summary>
    public void SwitchSerialText()
    {
        m_bSerial = !m_bSerial;
        Text cText = GetComponentInChildren<Text>();
        if (cText != null)
        {
            cText.text = m_bSerial ? "STOP" : "SERIAL";
        }
    }
}
