// Stand-in for OldMoatGames' AnimatedGifPlayer vendor component: holds and logs the gif it was asked to play, draws nothing.
using UnityEngine;

namespace OldMoatGames
{
    public class AnimatedGifPlayer : MonoBehaviour
    {
        public string FileName;

        public void LoadAndPlayGif(string _fileName)
        {
            FileName = _fileName;
            Debug.Log("[AnimatedGifPlayer] Playing " + _fileName);
        }
    }
}
