// Stand-in for Unity's camera, renderers, sprites, materials, audio and animator. Nothing is drawn:
// renderers know whether the rendering camera, else the main camera, sees them, sources print the
// clips they play, and an animator keeps its parameters and sends the animation events the host
// gives it.
using System;
using System.Collections.Generic;
using Host;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public int pixelWidth { get { return Engine.screenWidth; } }
        public int pixelHeight { get { return Engine.screenHeight; } }

        public static Camera current { get; internal set; }

        public static Camera main
        {
            get
            {
                foreach (Camera c in Engine.Live<Camera>())
                    if (c.enabled && c.tag == "MainCamera") return c;
                return null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = 2 * orthographicSize / pixelHeight;
            // The camera's rotation is ignored here, while Unity's conversion takes it into
            // account.
            return transform.position + new Vector3((position.x - pixelWidth / 2f) * unitsPerPixel, (position.y - pixelHeight / 2f) * unitsPerPixel, position.z);
        }

        internal bool Sees(Vector3 p)
        {
            Vector3 c = transform.position;
            return Math.Abs(p.x - c.x) <= orthographicSize * pixelWidth / pixelHeight && Math.Abs(p.y - c.y) <= orthographicSize;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;

        public bool isVisible
        {
            get
            {
                Camera camera = Camera.current ?? Camera.main;
                // Only one camera and the object's pivot point are tested, whereas Unity's
                // isVisible is true when the renderer's bounds are seen by any camera, the scene
                // view included.
                return enabled && gameObject.alive && camera != null && camera.Sees(transform.position);
            }
        }
    }

    public class Sprite : Object
    {
        public Vector2 pivot;
        public float pixelsPerUnit = 100;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        [NonSerialized] internal Vector3? drawnAt;
    }

    public class LineRenderer : Renderer
    {
        [NonSerialized] internal Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }

    public class Material : Object
    {
        [NonSerialized] internal Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public void SetColor(string name, Color color) { colors[name] = color; }
    }

    public class MeshRenderer : Renderer
    {
        public Material[] materials = new Material[0];
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public bool mute;
        public AudioClip clip;
        float playingUntil = -1;

        public bool isPlaying { get { return clip != null && Engine.time < playingUntil; } }

        public void Play()
        {
            playingUntil = Engine.time + clip.length;
            Print(clip);
        }

        public void PlayOneShot(AudioClip clip) { Print(clip); }

        void Print(AudioClip played)
        {
            if (!mute) Console.WriteLine("[{0}] {1}", name, played.name);
        }
    }

    public class Animator : Behaviour
    {
        [NonSerialized] internal Dictionary<string, object> values = new Dictionary<string, object>();
        [NonSerialized] internal string state;
        internal List<Engine.AnimationEvent> events = new List<Engine.AnimationEvent>();

        public void SetInteger(string name, int value)
        {
            bool changed = !(values.ContainsKey(name) && (int)values[name] == value);
            values[name] = value;
            if (!changed) return;
            foreach (Engine.AnimationEvent e in events)
                if (e.parameter == name && e.value == value)
                    Engine.Schedule(this, e.delay, () => gameObject.SendMessage(e.message));
        }

        public int GetInteger(string name) { return values.ContainsKey(name) ? (int)values[name] : 0; }

        public void SetBool(string name, bool value) { values[name] = value; }

        public bool GetBool(string name) { return values.ContainsKey(name) && (bool)values[name]; }

        public void Play(string stateName) { state = stateName; }
    }
}
