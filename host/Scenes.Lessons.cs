// The lessons outside the tutorial's route: in the city the story missions' shop lessons
// (KostylForTutorial, which highlights the shared shop panel's buy buttons through their
// TutorialElement and TutorialAnimations) and the arrow toward a ready quest giver while no story
// mission runs (RailsGiverArrow); in scene 3 the tutorial's first checkpoint finder
// (GUICheckPointFinder, kept in TutorialMissionController's arrow field). Blank art.
using PrilaVan;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void CityLessons()
    {
        // The weapons and the clothes shops show one panel, so both lessons point at its buy buttons.
        UIShopAndHouse shop = GameObject.Find("Buildings").GetComponentInChildren<ControllerShopWeapons>().UI;
        GameObject buy = shop.ButtonsStore.BuyButtonsTrigger.gameObject;
        buy.AddComponent<Button>();
        TutorialAnimations glow = buy.AddComponent<TutorialAnimations>();
        glow.TA = AnimationsInCanvas.TypeAnimation.SwipeImage;
        glow.Target = StartupChild(buy, "Highlight").AddComponent<Image>();
        glow.ListSpriteSwipeImage = new[] { Resources.Load<Sprite>("UI/Highlight0"), Resources.Load<Sprite>("UI/Highlight1") };
        KostylForTutorial lessons = new GameObject("KostylForTutorial").AddComponent<KostylForTutorial>();
        lessons.WeaponShopButton = lessons.ClothShopButton = buy.AddComponent<TutorialElement>();

        ShopSet(new GameObject("RailsGiverArrow").AddComponent<RailsGiverArrow>(), "giversData", Object.FindObjectsOfType<OSM.OSMQuestGiver>());
    }

    static void TutorialLessons()
    {
        GameObject.Find("TutorialMission").GetComponent<TutorialMissionController>().arrow =
            StartupChild(GameObject.Find("TutorialUI"), "CheckPointFinder").AddComponent<GUICheckPointFinder>();
    }
}
