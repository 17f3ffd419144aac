/*
 * Remembers a scene name and switches that scene's root objects on or off as a group, recording
 * the state it last set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CommonBratalia
{
    public class SceneBase : MonoBehaviour
    {
        private string sceneName;
        private bool isActive;

        public void SetSceneName(string sceneName)
        {
            this.sceneName = sceneName;
        }

        public void SetActive(bool isActive)
        {
            this.isActive = isActive;

            setActive(isActive);
        }

        public bool IsActive()
        {
            return this.isActive;
        }

        protected void setActive(bool isActive)
        {
            // SetSceneName must be called first; the scene is found by name among loaded scenes,
            // and every root object, with its children, follows isActive.
            Scene scene = SceneManager.GetSceneByName(sceneName);
            GameObject[] gameObjects = scene.GetRootGameObjects();

            for (int i = 0; i < gameObjects.Length; i++)
            {
                gameObjects[i].SetActive(isActive);
            }
        }
    }
}
