/*
 * Keeps this object's audio in step with the saved sound setting. Once the zero-delay Invoke has
 * run StartMusic, each frame pauses playing audio when sound is off and plays it when sound is on.
 */
using UnityEngine;

public class MusicScript : MonoBehaviour {
   private bool       start;
   void Start()
   {
      Invoke("StartMusic", 0f);
   }
   void StartMusic()
   {
      start = true;
   }
   void Update()
   {
      if (start == true)
      {
         if (myGameManager.instance != null)
         {
            if (myGameManager.instance.GetAudioSettings() == false && audio.isPlaying)
            {
               audio.Pause();
            }
            else
               if (myGameManager.instance.GetAudioSettings() == true && !audio.isPlaying)
               {
                  audio.Play();
               }
         }
      }
   }
}
