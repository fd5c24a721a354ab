// Stand-in for the Unity engine's components, UI, navigation and scene loading: only the members
// that src/, example/ and tests/ call. Nothing is drawn or heard; what was played or shown is kept.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Blank placeholder for a sound.
    /// </summary>
    public class AudioClip : Object
    {
        public float length = 1f;
    }

    /// <summary>
    /// Blank placeholder for a picture.
    /// </summary>
    public class Sprite : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public readonly List<AudioClip> played = new List<AudioClip>();
        float playingUntil;

        public bool isPlaying => Time.time < playingUntil;

        public void Play()
        {
            PlayOneShot(clip);
        }

        public void PlayOneShot(AudioClip sound)
        {
            played.Add(sound);
            playingUntil = Time.time + (sound == null ? 0f : sound.length);
        }

        public void Stop()
        {
            playingUntil = 0f;
        }
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// Bools and triggers that were set, by name.
        /// </summary>
        public readonly SortedDictionary<string, bool> parameters = new SortedDictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            parameters[name] = value;
        }

        public bool GetBool(string name)
        {
            return parameters.TryGetValue(name, out bool value) && value;
        }

        public void SetTrigger(string name)
        {
            parameters[name] = true;
        }
    }

    public class Light : Behaviour
    {
    }

    public class EllipsoidParticleEmitter : Component
    {
        public bool emit;
    }

    public enum ForceMode
    {
        Force,
        Impulse
    }

    /// <summary>
    /// Keeps the velocity that forces give it (mass 1); nothing moves it.
    /// </summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;

        public void AddForce(Vector3 force, ForceMode mode)
        {
            velocity = velocity + (mode == ForceMode.Impulse ? force : force * Time.deltaTime);
        }
    }

    public class Canvas : Behaviour
    {
    }

    public class Collider : Behaviour
    {
    }

    public class CapsuleCollider : Collider
    {
    }

    public class SphereCollider : Collider
    {
    }

    public class BoxCollider : Collider
    {
    }

    public static class Handheld
    {
        public static int vibrations;

        public static void Vibrate()
        {
            vibrations++;
        }
    }

    public static class Application
    {
        public static string identifier = "com.example.game";
        public static string openedURL;

        /// <summary>
        /// Records the address; opens nothing.
        /// </summary>
        public static void OpenURL(string url)
        {
            openedURL = url;
        }
    }

    public class AsyncOperation
    {
        public bool isDone;
        public float progress;
        public bool allowSceneActivation;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene { name = Engine.sceneName };
        }

        /// <summary>
        /// The host builds the scene at the end of the current frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Engine.pendingScene = sceneName;
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            throw new NotSupportedException("The engine stand-in loads scenes by name only.");
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            throw new NotSupportedException("The engine stand-in loads scenes with LoadScene only.");
        }
    }
}

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position;
    }

    /// <summary>
    /// A flat walkable floor at y = 0.
    /// </summary>
    public static class NavMesh
    {
        public const int AllAreas = -1;

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = new Vector3(sourcePosition.x, 0, sourcePosition.z) };
            return Math.Abs(sourcePosition.y) <= maxDistance;
        }
    }

    /// <summary>
    /// Moves its transform straight toward the destination at speed each frame, until it is
    /// within stoppingDistance.
    /// </summary>
    public class NavMeshAgent : MonoBehaviour
    {
        public float speed;
        public float stoppingDistance;
        public Vector3 destination;
        bool hasDestination;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasDestination = true;
            return true;
        }

        void Update()
        {
            Vector3 way = destination - transform.position;
            if (hasDestination && way.magnitude > stoppingDistance)
            {
                transform.position = transform.position + way.normalized * Math.Min(speed * Time.deltaTime, way.magnitude);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Slider : Behaviour
    {
        public float value;
    }

    /// <summary>
    /// Setting isOn to a new value tells the listeners, as a tap does.
    /// </summary>
    public class Toggle : Behaviour
    {
        public readonly ToggleEvent onValueChanged = new ToggleEvent();
        bool on = true;

        public bool isOn
        {
            get => on;
            set
            {
                if (on != value)
                {
                    on = value;
                    onValueChanged.Invoke(value);
                }
            }
        }

        public class ToggleEvent
        {
            event Action<bool> listeners;

            public void AddListener(Action<bool> call)
            {
                listeners += call;
            }

            public void Invoke(bool value)
            {
                listeners?.Invoke(value);
            }
        }
    }
}
