/*
 * Empty abstract base for the whole-shot pseudograb filters that adds nothing to composite
 * filters.
 */
using UnityEngine;

public abstract class LayerEffectFilterCompPseudograb_Base : LayerEffectFilterComp_Base
{
}
