// Stand-in for the Unity engine: the renderer, camera and particle system keep what the scripts give them,
// so that the start can show it; nothing is drawn.
namespace UnityEngine
{
    public class Material
    {
        public Color color;
    }

    public class Renderer : Component
    {
        public Material material = new Material();

        // each copy gets its own material, as renderer.material gives one for each renderer
        internal override void Cloned()
        {
            material = new Material { color = material.color };
        }
    }

    public class Camera : Component
    {
        // an orthographic camera of this half height, on a screen of this size in pixels
        private const float orthographicSize = 5f;
        private const float pixelWidth = 1920f, pixelHeight = 1080f;

        // the scene's one camera
        public static Camera main;

        public Camera()
        {
            // This is the Camera made last, not, as in Unity, the enabled one tagged MainCamera.
            main = this;
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = 2f * orthographicSize / pixelHeight;
            Vector3 eye = transform.position;
            return new Vector3(eye.x + (position.x - pixelWidth / 2f) * unitsPerPixel, eye.y + (position.y - pixelHeight / 2f) * unitsPerPixel, eye.z + position.z);
        }
    }

    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position;
            public Color32 startColor;
            public float startSize;
        }

        // what SetParticles was given last
        public Particle[] particles { get; private set; }
        public int particleCount { get; private set; }

        public void SetParticles(Particle[] particles, int size)
        {
            this.particles = particles;
            particleCount = size;
        }
    }
}
