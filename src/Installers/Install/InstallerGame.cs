/*
 * Collects components from the scene's root objects and registers them in the scene container.
 * These are the listed model types, the listed views plus every PopupView and FullScreenView, and
 * the MonoBehaviour controllers, followed by the settings data and a new Grid.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class InstallerGame : InstallerScene
{
    [Homebrew.Foldout("Root", true)] [SerializeField] private GameObject rootController;
    [SerializeField] private GameObject rootView, rootModel, rootUtilites;
    [SerializeField] private GameObject rootPopups, rootFullscreens;

    public override void InstallBindings()
    {
        var models = rootModel.transform.GetComps(false, typeof(World),
            typeof(TutorialModel),
            typeof(UiModel),
            typeof(Specializations),
            typeof(HintModel),
            typeof(VersionModel),
            typeof(IAPModel),
            typeof(DecorationsModel)
        );

        // Popups and fullscreen windows are gathered by base type, so each view under these roots
        // is bound without being listed.
        var popupsViews = rootPopups.transform.GetComponentsInChildren<PopupView>();
        var fullscrViews = rootFullscreens.transform.GetComponentsInChildren<FullScreenView>();

        var views = rootView.transform.GetComps(true,
            typeof(IngameView),
            typeof(GoalView),
            typeof(TutorialView),
            typeof(RewardView),
            typeof(ProcessingView),
            typeof(EnvironmentView),
            typeof(RadialBarConroller),
            typeof(ObjectItemController),
            typeof(OverlapLayerController),
            typeof(AutomationTimerView),
            typeof(SwipeTrailView)
        );
        views.AddRange(popupsViews);
        views.AddRange(fullscrViews);

        List<Component> controllers =
            TransformExtensions.GetComponentsInChildren<Component>(rootController, true).ToList();
        // Drops components that are not scripts, such as Transform, so only MonoBehaviour
        // instances are bound as controllers.
        controllers.RemoveAll(x => (x is MonoBehaviour) == false);

        Container.BindAsSingle(new List<Component>[] {models, views, controllers});
        Container.Bind<SettingsData>(Settings.Data);
        Container.Bind<Grid>(new Grid());
    }
}
