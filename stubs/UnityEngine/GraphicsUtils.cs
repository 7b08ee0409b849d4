// Plain stand-in of the one helper of Unity's post-processing package that MaterialFactory calls.
namespace UnityEngine.PostProcessing
{
    public static class GraphicsUtils
    {
        /// <summary>Destroys what it is given.</summary>
        public static void Destroy(Object obj)
        {
            if (obj != null) Object.DestroyImmediate(obj);
        }
    }
}
