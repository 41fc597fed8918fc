// Stand-in for UnityEngine's legacy Animation, AnimationClip, AnimationState and Animator (Unity is not here):
// nothing is animated; a clip "plays" for its length (0 when unknown), so isPlaying turns false on the next frame.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        /// <summary>
        /// This property can be set here, unlike Unity's AnimationClip.length, which is read-only.
        /// </summary>
        public float length { get; set; }
    }

    public class AnimationState
    {
        internal bool playing;
        internal float startTime;
        internal int startFrame;

        public string name { get; set; }
        public AnimationClip clip { get; internal set; }
        public float time { get; set; }
        public float speed { get; set; } = 1f;
        public float length { get { return clip != null ? clip.length : 0f; } }

        internal bool IsRunning()
        {
            return playing && (Time.frameCount == startFrame || Time.time < startTime + length);
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> states = new List<AnimationState>();

        public AnimationClip clip { get; set; }

        public AnimationState this[string _name]
        {
            get { return states.Find(s => s.name == _name); }
        }

        public bool isPlaying
        {
            get { return states.Exists(s => s.IsRunning()); }
        }

        public void AddClip(AnimationClip _clip, string _newName)
        {
            states.RemoveAll(s => s.name == _newName);
            states.Add(new AnimationState { name = _newName, clip = _clip });
        }

        public int GetClipCount()
        {
            return states.Count;
        }

        /// <summary>Plays the default clip; false when there is none.</summary>
        public bool Play()
        {
            if (clip == null)
                return false;
            if (states.Find(s => s.clip == clip) == null)
                AddClip(clip, clip.name);
            return Play(states.Find(s => s.clip == clip).name);
        }

        /// <summary>Stops the other clips and plays this one; false for a clip this Animation does not have.</summary>
        public bool Play(string _name)
        {
            AnimationState state = this[_name];
            if (state == null)
                return false;
            Stop();
            state.playing = true;
            state.startTime = Time.time;
            state.startFrame = Time.frameCount;
            return true;
        }

        public void CrossFade(string _name)
        {
            // There is no fade here: the call is the same as Play, which stops every other clip at
            // once. Unity blends between the clips over a fade time.
            Play(_name);
        }

        public bool IsPlaying(string _name)
        {
            AnimationState state = this[_name];
            return state != null && state.IsRunning();
        }

        public void Stop()
        {
            foreach (AnimationState state in states)
            {
                state.playing = false;
                state.time = 0f;
            }
        }

        public void Stop(string _name)
        {
            AnimationState state = this[_name];
            if (state != null)
            {
                state.playing = false;
                state.time = 0f;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return new List<AnimationState>(states).GetEnumerator();
        }
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// The body is empty here, so no state changes. Unity's Animator.Play switches to the named
        /// state.
        /// </summary>
        public void Play(string _stateName) { }
    }
}
