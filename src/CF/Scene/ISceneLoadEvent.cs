using System.Collections;

namespace CF.Scene
{
    /// <summary>
    /// The effect a scene change plays. It sits on a MonoBehaviour that SceneLoader activates, keeps
    /// across the load and destroys at the end; SceneLoader calls FadeOut, OnUnload, loads the
    /// scene, then calls FadeIn.
    /// </summary>
    public interface ISceneLoadEvent
    {
        /// <summary>
        /// Covers the old scene; with immediate it is covered at once (the first scene has nothing
        /// to fade from).
        /// </summary>
        IEnumerator FadeOut(bool immediate);

        /// <summary>
        /// The screen is covered and the old scene is about to be unloaded.
        /// </summary>
        void OnUnload();

        /// <summary>
        /// Uncovers the new scene.
        /// </summary>
        IEnumerator FadeIn();
    }
}
