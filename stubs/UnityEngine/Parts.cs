// Stand-in for the Unity engine: parts that only hold or record what they are told (no renderer,
// audio or animation playback), the camera, colliders and the one ray cast the player uses, and
// the UI text types.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public string playedState;
        public string trigger;
        public Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public Dictionary<string, float> floats = new Dictionary<string, float>();

        public void Play(string stateName, int layer, float normalizedTime) => playedState = stateName;
        public void SetBool(string name, bool value) => bools[name] = value;
        public void SetFloat(string name, float value) => floats[name] = value;
        public void SetTrigger(string name) => trigger = name;
    }

    public class AudioClip : Object
    {
        public float length { get; }
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AudioSource : Behaviour
    {
        public float pitch = 1;
        public bool isPlaying { get; private set; }
        public AudioClip lastOneShot;

        /// <summary>
        /// isPlaying stays true until Stop is called. Unity clears it when a clip that does not
        /// loop ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip, float volumeScale) => lastOneShot = clip;
    }

    public class MeshRenderer : Behaviour { }

    /// <summary>
    /// main here never checks whether the Camera component is enabled. Unity's Camera.main does.
    /// </summary>
    public class Camera : Behaviour
    {
        /// <summary>The first active camera tagged MainCamera.</summary>
        public static Camera main => Engine.allObjects.Where(go => go.tag == "MainCamera" && go.activeInHierarchy)
            .Select(go => go.GetComponent<Camera>()).FirstOrDefault(camera => camera != null);
    }

    public class Collider : Behaviour { }

    public class CapsuleCollider : Collider { }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);
    }

    /// <summary>No physics: Move adds the motion to the position, and the body stands on the floor.</summary>
    public class CharacterController : Collider
    {
        public bool isGrounded = true;
        public Vector3 velocity { get; private set; }

        public void Move(Vector3 motion)
        {
            if (enabled)
            {
                transform.position = transform.position + motion;
                velocity = motion / Time.deltaTime;
            }
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        /// <summary>Only the boxes of enabled BoxColliders on active objects are hit, the nearest first.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            float nearest = maxDistance;
            foreach (BoxCollider box in Engine.allObjects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<BoxCollider>()))
            {
                Quaternion inverse = Quaternion.Inverse(box.transform.rotation);
                Vector3 start = inverse * (origin - box.transform.position) - box.center;
                Vector3 way = inverse * direction.normalized;
                // Because enter starts at 0, an origin inside a box counts as a hit at distance 0.
                // Unity's Raycast does not detect colliders that contain its origin.
                float enter = 0, exit = nearest;
                float[] from = { start.x, start.y, start.z }, along = { way.x, way.y, way.z }, half = { box.size.x / 2, box.size.y / 2, box.size.z / 2 };
                for (int axis = 0; axis < 3 && enter <= exit; axis++)
                {
                    if (Math.Abs(along[axis]) < 1e-6f)
                    {
                        exit = Math.Abs(from[axis]) <= half[axis] ? exit : -1;
                        continue;
                    }
                    float t1 = (-half[axis] - from[axis]) / along[axis], t2 = (half[axis] - from[axis]) / along[axis];
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (box.enabled && enter <= exit && direction.magnitude > 0)
                {
                    nearest = enter;
                    hitInfo.collider = box;
                }
            }
            return hitInfo.collider != null;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour { }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
    }
}
