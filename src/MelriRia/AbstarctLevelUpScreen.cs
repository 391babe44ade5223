/*
 * Base for level-up popups. Create loads the tag's LevelUpScreen prefab, instantiates it and hands
 * the new level, bonus and close callback to the subclass's Construct.
 */
using UnityEngine;

namespace MelriRia {
    public abstract class AbstarctLevelUpScreen : MonoBehaviour
    {
        public OnClose onCloseCallback;

        protected Screen screen;
        protected int newLevel;
        protected long bonusAmount;

        abstract public void Construct(int newLevel, long bonusAmount, OnClose onClose);

        public static void Create(int newLevel, long bonusAmount, string resourceRequestTag, OnClose onCloseCallback)
        {
            GameObject levelUpPrefab = ResourceManager.sharedManager.LoadPrefab("LevelUpScreen", resourceRequestTag);
            GameObject prefabObject = Instantiate<GameObject>(levelUpPrefab);
            // The component must be on the prefab's root object; otherwise GetComponent returns
            // null and the Construct call throws.
            AbstarctLevelUpScreen levelUpScreen = prefabObject.GetComponent<AbstarctLevelUpScreen>();
            levelUpScreen.Construct(newLevel, bonusAmount, onCloseCallback);
        }

        public delegate void OnClose();
    }
}
