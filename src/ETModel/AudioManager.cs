using UnityEngine;
using Util.Common;

namespace ETModel
{
    /// <summary>
    /// One looping music source and one effects source on an object of its own; clips are loaded by
    /// name.
    /// </summary>
    public class AudioManager : MonoSingleton<AudioManager>
    {
        private AudioSource Music;
        private AudioSource Effect;

        private void Awake()
        {
            Music = gameObject.AddComponent<AudioSource>();
            Music.loop = true;
            Effect = gameObject.AddComponent<AudioSource>();
        }

        //播放音效
        public static void PlaySound(string name)
        {
            Get().Effect.PlayOneShot(Resources.Load<AudioClip>(name));
        }

        //播放背景音乐
        public static void PlayAudio(string name)
        {
            Get().Music.clip = Resources.Load<AudioClip>(name);
            Get().Music.Play();
        }

        //停止背景音乐
        public static void StopAudio()
        {
            Get().Music.Stop();
        }
    }
}
