// Stand-in for the Unity engine's components the scripts use: camera, 2D physics bodies and
// contacts (the host delivers collisions with SendMessage), Animator, ParticleSystem, audio and
// sprites. A played sound is written to Engine.log.
using System.Collections.Generic;

namespace UnityEngine {
    public class Camera : Behaviour {
        public float orthographicSize = 5f;

        public static Camera main { get { return FindObjectOfType<Camera>(); } }
    }

    public class Rigidbody2D : Component {
        public Vector2 velocity;
        public float mass = 1f;

        // A force acts over one physics step.
        public void AddForce(Vector2 force) {
            velocity += force * (Time.fixedDeltaTime / mass);
        }
    }

    public class Collider2D : Behaviour {
        public bool isTrigger;
    }

    public struct ContactPoint2D {
        public Vector2 point;
    }

    public class Collision2D {
        public ContactPoint2D[] contacts;
    }

    // Plays a state by name; a clip may carry an event, a method sent to this object at its end.
    public class Animator : Behaviour {
        readonly Dictionary<string, (float length, string endEvent)> clips = new Dictionary<string, (float, string)>();
        string endEvent;
        float left;

        public void AddClip(string state, float length, string endEvent) {
            clips[state] = (length, endEvent);
        }

        public void Play(string stateName) {
            clips.TryGetValue(stateName, out var clip);
            left = clip.length;
            endEvent = clip.endEvent;
        }

        void Update() {
            if (endEvent != null && (left -= Time.deltaTime) <= 0) {
                string e = endEvent;
                endEvent = null;
                gameObject.SendMessage(e);
            }
        }
    }

    // Plays from when it is switched on; its particles live for duration seconds.
    public class ParticleSystem : Behaviour {
        public float duration = 1f;
        float startTime;

        void OnEnable() {
            startTime = Time.time;
        }

        // The stand-in's systems have no child systems, so withChildren changes nothing.
        public bool IsAlive(bool withChildren) {
            return Time.time < startTime + duration;
        }
    }

    public class AudioClip : Object {
    }

    public class Sprite : Object {
    }

    public class AudioSource : Behaviour {
        public void PlayOneShot(AudioClip clip, float volumeScale) {
            Debug.Log(string.Format("sound {0} at {1}", clip.name, volumeScale));
        }
    }

    public static class RectTransformUtility {
        // The canvas maps one unit to one screen pixel.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint) {
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }
    }
}
