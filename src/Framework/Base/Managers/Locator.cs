global using Locator = Framework.Base.Managers.Locator;

namespace Framework.Base.Managers
{
    /// <summary>
    /// The game's services, provided by GameLogic. A service not provided yet is null
    /// (TutorialUIManager until GameLogic.Start). The global using above lets files name it
    /// Locator without importing this namespace.
    /// </summary>
    public static class Locator
    {
        public static CoroutineController CoroutineController { get; private set; }

        public static Game.AudioManager AudioManager { get; private set; }

        public static UIManager UIManager { get; private set; }

        public static TutorialUIManager TutorialUIManager { get; private set; }

        public static void Provide(CoroutineController coroutineController)
        {
            CoroutineController = coroutineController;
        }

        public static void Provide(Game.AudioManager audioManager)
        {
            AudioManager = audioManager;
        }

        public static void Provide(UIManager uiManager)
        {
            UIManager = uiManager;
        }

        public static void Provide(TutorialUIManager tutorialUIManager)
        {
            TutorialUIManager = tutorialUIManager;
        }
    }
}
