// Stand-in for the render-state enums of UnityEngine.Rendering, with Unity's values (the game
// casts them to int and hands them to materials).
namespace UnityEngine.Rendering
{
    public enum BlendMode { Zero = 0, One = 1, DstColor = 2, SrcAlpha = 5, OneMinusSrcAlpha = 10 }

    public enum BlendOp { Add = 0, ReverseSubtract = 2 }

    public enum CompareFunction { Disabled = 0, LessEqual = 4 }

    public enum RenderQueue { Geometry = 2000, Transparent = 3000 }
}
