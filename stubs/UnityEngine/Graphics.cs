// Stand-in for Unity's engine (not the real engine): Camera, renderers, sprites, text meshes, particles.
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public static Camera main => Engine.objects.Where(go => !go.destroyed && go.tag == "MainCamera" && go.activeInHierarchy)
            .Select(go => go.GetComponent<Camera>()).FirstOrDefault(cam => cam != null && cam.enabled);

        // An orthographic view of Unity's default size 5: the screen is 10 units tall.
        float PixelsPerUnit => Screen.height / 10f;

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(Screen.width / 2f + local.x * PixelsPerUnit, Screen.height / 2f + local.y * PixelsPerUnit, local.z);
        }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public sealed class SpriteRenderer : Renderer
    {
    }

    public sealed class Sprite : Object
    {
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; }
    }

    public sealed class ParticleSystem : Component
    {
        internal float m_Duration = 5f;

        public MainModule main => new MainModule(this);

        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) => this.system = system;

            /// <summary>
            /// The duration is always changed here, while Unity refuses to change it while the
            /// system is playing.
            /// </summary>
            public float duration { get => system.m_Duration; set => system.m_Duration = value; }
        }
    }
}
