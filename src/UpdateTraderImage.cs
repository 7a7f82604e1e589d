/*
 * Lets a State value be chosen and pushed to every TestCharacterAnimator under this object.
 * RefreshNow passes the state's enum name as the animation name, so renaming a State member
 * changes which animation is requested.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpdateTraderImage : MonoBehaviour
{
    public enum State
    {
        StandStill,
        StandIdle,
        StandIdleBack,
        Sit,
        SitBack,
        SitWork,
        SitWorkBack,
        SitYawn,
        SitYawnBack,
        SitFail,
        SitFailBack,
        SitSpeedUp,
        SitSpeedUpBack,
        SitSleep,
        SitSleepBack,
        StandWalkFail,
        StandWalkBackFail
    };

    public Atlas CharacterAtlas;
    public State current { get; set; }

    public void RefreshNow()
    {
        // By default GetComponentsInChildren includes this object's own component and skips
        // inactive children.
        List<TestCharacterAnimator> characters = new List<TestCharacterAnimator>(GetComponentsInChildren<TestCharacterAnimator>());

        foreach (TestCharacterAnimator character in characters)
        {
            character.ForcePlay(current.ToString(), true, 0);
        }
    }
}
