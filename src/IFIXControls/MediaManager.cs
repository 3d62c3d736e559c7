/*
 * Plays looping alert sounds from two configured sound files, one for ordinary alerts and one for
 * critical ones, and keeps at most one of them going. UpdateAlertMediaStatus runs after each alert
 * refresh in the polling loop. It starts the critical sound when an unconfirmed critical alert is
 * cached, and otherwise stops all sound. Silence records a time that holds back Play, Play2 and
 * the automatic check for a set number of minutes. Active and DeActive switch the automatic check
 * off and on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Media;
using SYTERIA.Data;

namespace SYTERIA.IFIXControls
{
    /// <summary>
    /// 告警语音管理器
    /// </summary>
    public class MediaManager
    {
        bool isPlaying = false;
        /// <summary>
        /// The two flags are kept mutually exclusive by Play and Play2, so only one player loops at
        /// a time.
        /// </summary>
        bool isPlayingCritical = false;
        SoundPlayer soundPlayer;
        SoundPlayer criticalSoundPlayer;
        /// <summary>
        /// Only the constructor and Silence set this field. Playback is held back until
        /// repeatPlayInterval minutes have passed since then.
        /// </summary>
        DateTime lastPlayTime;
        int repeatPlayInterval;
        /// <summary>
        /// 当前是否正在播放语音
        /// </summary>
        public bool IsPlaying{get{return isPlaying||isPlayingCritical;}}

        bool isActive = true;
        string keyIsActive = "CALC_ALERTACTIVE";
        private MediaManager()
        {
            AppConfiguration cfg = ClientCache.Instance.AppConfig;
            string file = cfg.ConfigDictionary["AlertMediaFile"];
            this.soundPlayer = new SoundPlayer(file);
            string criticalFile = cfg.ConfigDictionary["CriticalMediaFile"];
            this.criticalSoundPlayer = new SoundPlayer(criticalFile);
            // Set one day in the past so the first check passes the repeat gap at once.
            this.lastPlayTime = DateTime.Now.AddDays(-1);
            string interval = cfg.ConfigDictionary["MediaPlayInterval"];
            // Minutes between a Silence and the next automatic start; a missing or non-numeric
            // value gives 5.
            if (!int.TryParse(interval, out repeatPlayInterval))
            {
                repeatPlayInterval = 5;
            }

            string serverIP = cfg.ConfigDictionary["EDosIP"];
            string serverPort = cfg.ConfigDictionary["EDosPort"];
            ushort port_num = 0;
            if (!ushort.TryParse(serverPort, out port_num))
            {
                port_num = 10010;
            }
        }

        private class SingletonCreator
        {
            internal static readonly MediaManager instance = new MediaManager();
        }
        public static MediaManager Instance
        {
            get
            {
                return SingletonCreator.instance;
            }
        }

        /// <summary>
        /// 让告警语音沉默
        /// </summary>
        public void Silence()
        {
            // The time is stamped before stopping. For example, with an interval of 5, an update 3
            // minutes later sees 3 < 5 and leaves the sound off.
            this.lastPlayTime = DateTime.Now;
            this.Stop();
        }

        /// <summary>
        /// 播放语音
        /// </summary>
        public void Play()
        {
            if (isPlaying) return;
            // A critical sound is stopped even when the gap check below then returns, so calling
            // Play during the hold-back leaves both sounds silent.
            if (isPlayingCritical)
            {
                if (this.criticalSoundPlayer != null)
                {
                    this.criticalSoundPlayer.Stop();
                }
                isPlayingCritical = false;
            }
            TimeSpan ts = DateTime.Now.Subtract(lastPlayTime);
            if (ts.TotalMinutes < repeatPlayInterval) return;
            if (this.soundPlayer != null)
            {
                this.soundPlayer.PlayLooping();
                isPlaying = true;
            }
        }
        /// <summary>
        /// 播放危险或紧急语音
        /// </summary>
        public void Play2()
        {
            // The critical counterpart of Play: it stops the ordinary sound and then applies the
            // same gap check.
            if (isPlayingCritical) return;
            if (isPlaying)
            {
                if (this.soundPlayer != null)
                {
                    this.soundPlayer.Stop();
                }
                isPlaying = false;
            }
            TimeSpan ts = DateTime.Now.Subtract(lastPlayTime);
            if (ts.TotalMinutes < repeatPlayInterval) return;
            if (this.criticalSoundPlayer != null)
            {
                this.criticalSoundPlayer.PlayLooping();
                isPlayingCritical = true;
            }
        }
        /// <summary>
        /// 停止语音
        /// </summary>
        public void Stop()
        {
            if (this.soundPlayer != null)
            {
                this.soundPlayer.Stop();
            }
            if (this.criticalSoundPlayer != null)
            {
                this.criticalSoundPlayer.Stop();
            }
            isPlaying = false;
            isPlayingCritical = false;
        }
        /// <summary>
        /// 刷新告警语音播放状态
        /// </summary>
        public void UpdateAlertMediaStatus()
        {
            // The checks run in order: inactive, then inside the hold-back gap, then any
            // unconfirmed alert with Rank "5". Only the last one starts sound.
            UpdateActiveStatus();
            if (!isActive) return;
            try
            {
                TimeSpan span = DateTime.Now.Subtract(lastPlayTime);
                if (span.TotalMinutes < repeatPlayInterval) return;

                IList<AlertInfo> alertInfos = ClientCache.Instance.AlertInfos;
                if (alertInfos != null && alertInfos.Count > 0)
                {
                    // 播放紧急语音
                    AlertInfo[] critical = alertInfos
                        .Where(q => !q.IsConfirmed && q.Rank == "5").ToArray();
                    if (critical != null && critical.Length > 0)
                    {
                        Play2();
                        return;
                    }
                }
                // Reached when no alerts are cached or none are critical, and any sound that is
                // playing stops. This method never starts the ordinary alert sound.
                Stop();
            }
            catch
            {
            }
        }

        public void UpdateActiveStatus()
        {
            try
            {
            }
            catch
            {
            }
        }

        /// <summary>
        /// Stops any sound and marks the manager inactive, so UpdateAlertMediaStatus returns early
        /// until DeActive runs.
        /// </summary>
        public void Active()
        {
            try
            {
                this.Stop();
                isActive = false;
            }
            catch
            {
            }
        }

        public void DeActive()
        {
            try
            {
                // Turns the automatic check back on; the sound starts again on the next polling
                // update that finds a critical alert.
                isActive = true;
            }
            catch
            {
            }
        }
    }
}
