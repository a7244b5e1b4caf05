// Stand-in for the video plug-in (AVProVideo), a renderer: MediaPlayer opens the file its path
// names, reports FirstFrameReady on the next frame when the file can be read and Error when not, and
// its Control counts play time. No frame is decoded.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Events;

namespace RenderHeads.Media.AVProVideo
{
    public enum AlphaPacking { None, TopBottom, LeftRight }
    public enum ErrorCode { None = 0, LoadFailed = 100, DecodeFailed = 200 }

    public class MediaPlayerEvent : UnityEvent<MediaPlayer, MediaPlayerEvent.EventType, ErrorCode>
    {
        public enum EventType { MetaDataReady, ReadyToPlay, Started, FirstFrameReady, FinishedPlaying, Closing, Error }
    }

    public interface IMediaControl
    {
        float GetCurrentTimeMs();
    }

    class PlayClock : IMediaControl
    {
        float startedAt, heldMs;
        bool playing;
        public void Play() { if (!playing) { startedAt = Time.realtimeSinceStartup; playing = true; } }
        public void Stop() { if (playing) { heldMs = GetCurrentTimeMs(); playing = false; } }
        public float GetCurrentTimeMs() { return playing ? heldMs + (Time.realtimeSinceStartup - startedAt) * 1000f : heldMs; }
    }

    public class MediaPlayer : MonoBehaviour
    {
        public GameObject VideoObj;
        public AlphaPacking m_AlphaPacking = AlphaPacking.None;
        public string m_VideoPath;
        public MediaPlayerEvent Events { get; } = new MediaPlayerEvent();
        public IMediaControl Control { get { return clock; } }

        PlayClock clock;
        MediaPlayerEvent.EventType? pending;

        /// <summary>Opens m_VideoPath (a file path or a file:// URL, escaped or not) and starts playing.</summary>
        public void StartPlay()
        {
            string path = Uri.UnescapeDataString(m_VideoPath ?? "");
            if (path.StartsWith("file://")) path = path.Substring(7);
            if (File.Exists(path))
            {
                clock = new PlayClock();
                clock.Play();
                pending = MediaPlayerEvent.EventType.FirstFrameReady;
            }
            else pending = MediaPlayerEvent.EventType.Error;
        }

        void Update()
        {
            if (pending == null) return;
            MediaPlayerEvent.EventType e = pending.Value;
            pending = null;
            Events.Invoke(this, e, e == MediaPlayerEvent.EventType.Error ? ErrorCode.LoadFailed : ErrorCode.None);
        }

        public void Stop() { clock?.Stop(); }
        public void CloseVideo()
        {
            if (clock == null) return;
            clock = null;
            pending = null;
            Events.Invoke(this, MediaPlayerEvent.EventType.Closing, ErrorCode.None);
        }
    }
}
