/*
 * Drives the MediaManager singleton through the alert list in ClientCache to check when the alarm
 * sound plays. It plays while the rank-5 alert is unconfirmed and stops once that alert is
 * confirmed. It stays off between Active and DeActive, and it stays off after Silence.
 */
using System.Collections.Generic;
using SYTERIA.Data;
using Xunit;

namespace SYTERIA.IFIXControls.Tests
{
    public class MediaManagerTests
    {
        [Fact]
        public void SoundFollowsUnconfirmedCriticalAlerts()
        {
            var media = MediaManager.Instance;
            var critical = new List<AlertInfo> { new AlertInfo { Id = 1, Rank = "5" }, new AlertInfo { Id = 2, Rank = "3" } };
            // Here only the rank-3 alert is still unconfirmed, and that alone must not start the
            // sound.
            var quiet = new List<AlertInfo> { new AlertInfo { Id = 1, Rank = "5", IsConfirmed = true }, new AlertInfo { Id = 2, Rank = "3" } };

            ClientCache.Instance.AlertInfos = critical;
            media.UpdateAlertMediaStatus();
            Assert.True(media.IsPlaying);
            ClientCache.Instance.AlertInfos = quiet;
            media.UpdateAlertMediaStatus();
            Assert.False(media.IsPlaying);

            // Active() mutes until DeActive().
            media.Active();
            ClientCache.Instance.AlertInfos = critical;
            media.UpdateAlertMediaStatus();
            Assert.False(media.IsPlaying);
            media.DeActive();
            media.UpdateAlertMediaStatus();
            Assert.True(media.IsPlaying);

            // Silence holds the sound off for MediaPlayInterval minutes.
            media.Silence();
            Assert.False(media.IsPlaying);
            // The critical list is still in the cache, so this update checks that Silence outlasts
            // a refresh.
            media.UpdateAlertMediaStatus();
            Assert.False(media.IsPlaying);
            // This clears the shared cache so that later tests start without these alerts.
            ClientCache.Instance.AlertInfos = null;
        }
    }
}
