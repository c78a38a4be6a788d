/// <summary>
/// Empty abstract subtype of the pseudograb composite filter base that adds no members.
/// </summary>
public abstract class LayerEffectFilterCompGenerative_Base : LayerEffectFilterCompPseudograb_Base
{
}
