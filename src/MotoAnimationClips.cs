using UnityEngine;

public class MotoAnimationClips : MonoBehaviour
{
    [System.Serializable]
    public struct AnimationStructure
    {
        public AnimationClip Clip;
    }

    [System.Serializable]
    public struct AnimationArray
    {
        public string Name;
        public AnimationInfo[] AnimationClips;
    }

    public AnimationArray[] AnimationArrays;

    public static MotoAnimationClips I;

    void Awake()
    {
        // If several instances exist, the last one to run Awake wins.
        I = this;

        for (int i = 0; i < AnimationArrays.Length; i++)
        {
            if (AnimationArrays[i].AnimationClips.Length != 6)
                Debug.LogError("Animations list for " + AnimationArrays[i].Name + " Moto is not correct! Check it!");
            else
            {
                // Slot order fixes the role: driver sit-down, driver sit, passenger sit-down,
                // passenger sit, fall, drop; each name goes to both the entry and its clip asset.
                AnimationArrays[i].AnimationClips[0].Clip.name = AnimationArrays[i].AnimationClips[0].Name = "SitDown_Driver";
                AnimationArrays[i].AnimationClips[1].Clip.name = AnimationArrays[i].AnimationClips[1].Name = "Sit_Driver";
                AnimationArrays[i].AnimationClips[2].Clip.name = AnimationArrays[i].AnimationClips[2].Name = "SitDown_Pass";
                AnimationArrays[i].AnimationClips[3].Clip.name = AnimationArrays[i].AnimationClips[3].Name = "Sit_Pass";
                AnimationArrays[i].AnimationClips[4].Clip.name = AnimationArrays[i].AnimationClips[4].Name = "Fall";
                AnimationArrays[i].AnimationClips[5].Clip.name = AnimationArrays[i].AnimationClips[5].Name = "Drop";
            }
        }
    }
}
