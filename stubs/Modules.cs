// Stands in for the Unity engine: its UI image, navigation agent and scene loading.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public float fillAmount = 1;
    }
}

namespace UnityEngine.AI
{
    /// <summary>Walks straight toward destination at speed and stops there; no paths.</summary>
    public class NavMeshAgent : Behaviour
    {
        public Vector3 destination;
        public float speed = 3.5f;

        internal void Walk()
        {
            var gap = destination - transform.position;
            float step = speed * Time.deltaTime;
            transform.position = gap.magnitude <= step ? destination : transform.position + gap * (step / gap.magnitude);
        }
    }
}

namespace UnityEngine.Animations
{
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Filled by the host: the builder of each scene, by build index.</summary>
        public static List<Action> scenes = new List<Action>();

        public static void LoadScene(int sceneBuildIndex) { Engine.sceneToLoad = sceneBuildIndex; }
    }
}
