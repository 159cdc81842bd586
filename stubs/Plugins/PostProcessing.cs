// Stand-in for Unity's Post Processing Stack package (profile, color grading, GraphicsUtils).
namespace UnityEngine.PostProcessing
{
    public class PostProcessingBehaviour : MonoBehaviour
    {
        public PostProcessingProfile profile;
    }

    public class PostProcessingProfile
    {
        public ColorGradingModel colorGrading = new ColorGradingModel();
    }

    public class ColorGradingModel
    {
        public struct BasicSettings
        {
            public float saturation;
            public float hueShift;
        }

        public struct Settings
        {
            public BasicSettings basic;
        }

        public Settings settings { get; set; }
    }

    public static class GraphicsUtils
    {
        public static void Destroy(Object obj)
        {
            // This destroys at once. The package checks for null and uses Object.Destroy while
            // playing, keeping DestroyImmediate for the editor outside play mode.
            Object.DestroyImmediate(obj);
        }
    }
}
