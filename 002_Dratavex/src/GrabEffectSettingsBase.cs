/// <summary>
/// Empty abstract base that grab-effect settings, such as the flashback one, derive from.
/// </summary>
public abstract class GrabEffectSettingsBase : DynamicMaterialHaver
{
}
