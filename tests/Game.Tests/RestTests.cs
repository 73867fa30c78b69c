/*
 * Checks city props and helpers once the city scene has loaded. A hydrant whose joint is gone
 * spouts one fountain, and the water kills even an immortal body. ControllerTerrain puts a point
 * on the ground or on a solid roof, money drops burn after their life time unless stopped, and the
 * FPS counter removes itself. Finished particle effects are switched off or destroyed. Most tests
 * load the scene through City and wait frames before looking.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class RestTests : TestWorld
{
    static void City()
    {
        SceneManager.LoadScene(2);
        // Two frames let the loaded scene come in and its objects start before a test looks at
        // them.
        Frames(2);
    }

    [Fact]
    public void AHydrantKnockedLooseSpoutsOneFountain()
    {
        City();
        GameObject hydrant = GameObject.Find("Gidrant");
        // With the joint still in place, five frames pass without a fountain, so the fountain
        // comes only from the joint being removed.
        Frames(5);
        Assert.Null(GameObject.Find("Fontan(Clone)"));

        Object.Destroy(hydrant.GetComponent<FixedJoint>());
        Frames(5);
        GameObject fountain = GameObject.Find("Fontan(Clone)");
        Assert.NotNull(fountain);
        Assert.Equal(hydrant.transform.position, fountain.transform.position);
        Assert.Single(Object.FindObjectsOfType<FontanForce>());
        Assert.Null(hydrant.GetComponent<Gidrant>());
    }

    [Fact]
    public void TheWaterKillsWhatFallsInEvenTheImmortalAndKeepsItsFlags()
    {
        City();
        GameObject body = new GameObject("Body");
        Collider bodyCollider = body.AddComponent<CapsuleCollider>();
        Healther life = body.AddComponent<Healther>();
        life.Health = 100;
        life.isLived = true;
        life.Immortal = true;
        Frames(1);
        Assert.True(life.Lived);

        // The trigger message is sent directly, so no physics step is needed; Immortal does not
        // save the body, and the flag stays set.
        GameObject.Find("Water").SendMessage("OnTriggerEnter", bodyCollider);
        Assert.False(life.Lived);
        Assert.True(life.Immortal);
        Assert.False(life.isInvulnerable);
    }

    [Fact]
    public void APlaceIsPutOnTheGroundOrOnTheRoofAboveIt()
    {
        City();
        Assert.Equal(0.5f, ControllerTerrain.ChangeYPosToTerrain(new Vector3(5, 10, 5), 0.5f).y);

        GameObject roof = new GameObject("Roof");
        roof.transform.position = new Vector3(5, 4, 5);
        roof.AddComponent<BoxCollider>().size = new Vector3(4, 2, 4);
        // The box spans y 3 to 5, so a point above it lands on its top plus the 0.5 offset, 5.5;
        // at x 50 it misses the box and gets the ground's 0.5; a trigger box is ignored.
        Assert.Equal(5.5f, ControllerTerrain.ChangeYPosToTerrain(new Vector3(5, 10, 5), 0.5f).y);
        Assert.Equal(0.5f, ControllerTerrain.ChangeYPosToTerrain(new Vector3(50, 10, 5), 0.5f).y);
        roof.GetComponent<BoxCollider>().isTrigger = true;
        Assert.Equal(0.5f, ControllerTerrain.ChangeYPosToTerrain(new Vector3(5, 10, 5), 0.5f).y);
    }

    [Fact]
    public void ADropBurnsAfterItsLifeTimeUnlessStopped()
    {
        City();
        MoneyCash kept = new GameObject("Kept").AddComponent<MoneyCash>();
        MoneyCash burnt = new GameObject("Burnt").AddComponent<MoneyCash>();
        kept.LifeTime = burnt.LifeTime = 1f;
        Frames(1);
        kept.Burn(true);
        burnt.Burn(true);
        // Burn(false) after Burn(true) stops kept burning; 1.5 s of frames exceeds the 1 s life
        // time, so burnt is gone by then.
        kept.Burn(false);
        Frames((int)(1.5f / Time.deltaTime));
        Assert.True(burnt == null);
        Assert.False(kept == null);
    }

    [Fact]
    public void TheFpsCounterRemovesItselfAtTheStart()
    {
        City();
        Assert.Null(GameObject.Find("FPS"));
    }

    static GameObject Effect(bool loop, bool onlyDeactivate)
    {
        GameObject go = new GameObject("Effect");
#pragma warning disable 618
        go.AddComponent<ParticleSystem>().loop = loop;
#pragma warning restore 618
        go.AddComponent<AutoDeactiveOrDestroyParticleSystem>().OnlyDeactivate = onlyDeactivate;
        return go;
    }

    [Fact]
    public void AFinishedEffectIsSwitchedOffOrDestroyedAndALoopingOneIsLeftAlone()
    {
        GameObject kept = Effect(false, true), gone = Effect(false, false), looping = Effect(true, false);
        Frames(1);
        // The non-looping effects still stand after 9.5 s and are done a second later; the looping
        // one loses only its AutoDeactiveOrDestroyParticleSystem component.
        Frames((int)(9.5f / Time.deltaTime));
        Assert.True(kept.activeSelf);
        Assert.False(gone == null);
        Frames((int)(1f / Time.deltaTime));
        Assert.False(kept.activeSelf);
        Assert.True(gone == null);
        Assert.True(looping.activeSelf);
        Assert.Null(looping.GetComponent<AutoDeactiveOrDestroyParticleSystem>());
    }
}
