// Stand-in for the Unity engine: UnityEngine.ParticleSystemRenderer.
namespace UnityEngine
{
    public class ParticleSystemRenderer : Renderer
    {
    }
}
