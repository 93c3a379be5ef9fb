// Stand-ins for the outside packages the scripts name: TextMeshPro (TMPro.TextMeshProUGUI), Odin
// (Sirenix.OdinInspector.SerializedScriptableObject; Sirenix.Serialization), the Excel config
// namespace (ExcelConfig.Excels.MapConfig), UnityEngine.Rendering, and the progress bar asset
// (ProgressBar, ProgressBarCircle with BarValue).
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Text { }
}

namespace Sirenix.OdinInspector
{
    public class SerializedScriptableObject : ScriptableObject { }
}

namespace Sirenix.Serialization
{
    internal static class Namespace { }
}

namespace UnityEngine.Rendering
{
    internal static class Namespace { }
}

namespace ExcelConfig.Excels
{
    public static class MapConfig { }
}

/// <summary>The progress bar asset's bar: BarValue is kept between 0 and 100.</summary>
public class ProgressBar : MonoBehaviour
{
    [SerializeField] float barValue;
    public float BarValue { get => barValue; set => barValue = Mathf.Clamp(value, 0, 100); }
}

/// <summary>The progress bar asset's circular bar: BarValue is kept between 0 and 100.</summary>
public class ProgressBarCircle : MonoBehaviour
{
    [SerializeField] float barValue;
    public float BarValue { get => barValue; set => barValue = Mathf.Clamp(value, 0, 100); }
}
