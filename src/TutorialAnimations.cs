/*
 * Plays tutorial highlight animations on a canvas image by overriding two coroutines of
 * AnimationsInCanvas. The swipe coroutine shows the first sprite, waits, then steps through the
 * rest of ListSpriteSwipeImage, repeating while Loop is set. The flash coroutine alternates Target
 * between EndColor and BeginColor. Both read Time.timeScale once at the start: above zero they
 * yield WaitForSeconds objects, and at zero they wait in real time frame by frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialAnimations : AnimationsInCanvas
{    
    protected override IEnumerator AnimSwipeImage()
    {
        float ts = Time.timeScale;

        float btwnTime = 0;
        float playTime = 0;               
        do
        {   
            // An empty sprite list ends the coroutine at once.
            if (ListSpriteSwipeImage.Length == 0) break;

            if (RandomSpeed)
            {
                btwnTime = Random.Range(MinSpeedBetweenAnim, MaxSpeedBetweenAnim);
                playTime = Random.Range(MinSpeedPlayAnim, MaxSpeedPlayAnim);
                // Waits are scaled by the captured time scale to keep real durations fixed; for
                // example, 0.5 s at timeScale 2 becomes WaitForSeconds(1), which passes in 0.5
                // real seconds.
                AAAAAAAAAAAAAAAAAAAAAka = new WaitForSeconds(btwnTime * ts);
                AAAAAAAAAAAAAAAAki = new WaitForSeconds(playTime * ts);
            }

            Target.sprite = ListSpriteSwipeImage[0];
            
            // Without RandomSpeed, the existing AAAAAAAAAAAAAAAAAAAAAka object is reused.
            if (ts > 0f) { yield return AAAAAAAAAAAAAAAAAAAAAka; }
            else
            {   // Pauses the image coroutine without changing the timescale, for pause menu example.  
                float pauseEndTime = Time.realtimeSinceStartup + (RandomSpeed ? btwnTime : SpeedBetweenAnim);
                while (Time.realtimeSinceStartup < pauseEndTime) { yield return 0; }
            }

            // Starts at 1 because sprite 0 was already shown before the first wait; a one-sprite
            // list only repeats that wait.
            for (int i = 1; i < ListSpriteSwipeImage.Length; i++)
            {                
                Target.sprite = ListSpriteSwipeImage[i];

                if (ts > 0f) {  yield return AAAAAAAAAAAAAAAAki;  }
                else
                {   // Pauses the image coroutine without changing the timescale, for pause menu example.  
                    float pauseEndTime = Time.realtimeSinceStartup + (RandomSpeed ? playTime : SpeedPlayAnim);
                    while (Time.realtimeSinceStartup < pauseEndTime) { yield return 0; }
                }
            }            
        } while (Loop);
    }

    protected override IEnumerator AnimImageFlashColor()
    {        
        float ts = Time.timeScale;

        float btwnTime = 0;
        float playTime = 0;
        // Loop is not consulted, so this runs until the coroutine is stopped.
        while (true)
        {
            if (RandomSpeed)
            {
                btwnTime = Random.Range(MinSpeedBetweenAnim, MaxSpeedBetweenAnim);
                playTime = Random.Range(MinSpeedPlayAnim, MaxSpeedPlayAnim);
                // Unlike the swipe coroutine, these waits are not multiplied by the time scale.
                AAAAAAAAAAAAAAAAAAAAAka = new WaitForSeconds(btwnTime);
                AAAAAAAAAAAAAAAAki = new WaitForSeconds(playTime);
            }
            if (ts > 0f) { yield return AAAAAAAAAAAAAAAAAAAAAka; }
            else
            {   // Pauses the image coroutine without changing the timescale, for pause menu example.  
                float pauseEndTime = Time.realtimeSinceStartup + (RandomSpeed ? btwnTime : SpeedBetweenAnim);
                while (Time.realtimeSinceStartup < pauseEndTime) { yield return 0; }
            }
            Target.color = EndColor;             
            if (ts > 0f) { yield return AAAAAAAAAAAAAAAAki;  }
            else
            {   // Pauses the image coroutine without changing the timescale, for pause menu example.  
                float pauseEndTime = Time.realtimeSinceStartup + (RandomSpeed ? playTime : SpeedPlayAnim); 
                while (Time.realtimeSinceStartup < pauseEndTime) { yield return 0; }
            }
            Target.color = BeginColor;
        }        
    }            
}
