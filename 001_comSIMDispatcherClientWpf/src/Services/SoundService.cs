/*
 * Plays the client's sound effects for chat, notification bubbles, session notifications, radio,
 * ringtones, dialing, dispatch and status changes, using one SoundPlayer per sound group. Each
 * public method calls a private Play method, sometimes with a number that picks the file. Most
 * groups use a file path from the logged-on user's settings when that file exists, and otherwise
 * fall back to a WAV file in the Sounds folder under the application base directory. Dispatch and
 * status-change sounds have no fallback and stay silent unless a file is configured. Dialing keeps
 * state across calls in a counter shared by DialStart and DialStop.
 */
using com.SIMDispatcher.Shared.Services;
using System;
using System.IO;
using System.Media;
using System.Threading.Tasks;

namespace com.SIMDispatcher.Client.Wpf.Services
{
    //Service to play sounds during calls, notification and chat
    public class SoundService
    {
        /// <summary>
        /// Supplies UserSettings with the user's sound file paths, receives exceptions from
        /// playback and saves the settings after a sound is reset.
        /// </summary>
        private readonly LogonService logonService;

        private readonly SoundPlayer playerChat;

        /// <summary>
        /// Plays the bubble and error notification sounds from PlayBubble, not client-specific
        /// sounds.
        /// </summary>
        private readonly SoundPlayer playerClient;

        private readonly SoundPlayer playerRingtone;

        private readonly SoundPlayer playerDial;

        private readonly SoundPlayer playerSessionDispatch;

        private readonly SoundPlayer playerSessionNotification;

        private readonly SoundPlayer playerSessionRadio;

        private readonly SoundPlayer playerSessionStatuschange;

        /// <summary>
        /// Counts DialStart and DialStop, so a dial tone stopped during its two seconds starts no
        /// follow-up tone.
        /// </summary>
        private int dialCount;

        /// <summary>
        /// Players start without a location; each Play method sets SoundLocation before it loads
        /// and plays.
        /// </summary>
        public SoundService(LogonService logonService)
        {
            this.logonService = logonService;
            playerClient = new SoundPlayer();
            playerRingtone = new SoundPlayer();
            playerDial = new SoundPlayer();
            playerSessionDispatch = new SoundPlayer();
            playerSessionStatuschange = new SoundPlayer();
            playerSessionNotification = new SoundPlayer();
            playerSessionRadio = new SoundPlayer();
            playerChat = new SoundPlayer();
        }

        public void ChatIn()
        {
            PlayChat(incoming: true);
        }

        public void ChatOut()
        {
            PlayChat(incoming: false);
        }

        public void Dispatch()
        {
            PlayDispatch();
        }

        public void NotificationBubble(bool error = false)
        {
            PlayBubble(error);
        }

        public void NotificationFire()
        {
            // Numbers map in PlaySessionNotification as 1 fire, 2 info, 3 reminder, 4 speak
            // request.
            PlaySessionNotification(1);
        }

        public void NotificationInfo()
        {
            PlaySessionNotification(2);
        }

        public void NotificationReminder()
        {
            PlaySessionNotification(3);
        }

        public void NotificationSpeak()
        {
            PlaySessionNotification(4);
        }

        public void RadioIn()
        {
            // 1 selects the incoming radio sound and 2 the outgoing one in PlaySessionRadio.
            PlaySessionRadio(1);
        }

        public void RadioOut()
        {
            PlaySessionRadio(2);
        }

        public void RingtoneNormal()
        {
            // 1 selects the normal ringtone and 2 the urgent one in PlayRingtone.
            PlayRingtone(1);
        }

        public void RingtoneStop()
        {
            // Stops only the ringtone player; a dial or busy tone started by DialStart keeps
            // playing.
            playerRingtone.Stop();
        }

        public void DialStop()
        {
            // Raising the counter before Stop makes a PlayDial still waiting in its delay skip the
            // follow-up tone. Example: DialStart sets the count to 5, DialStop raises it to 6 one
            // second later, and the waiting call compares 5 with 6 and returns, so no looping tone
            // starts after the call ended.
            dialCount++;
            playerDial.Stop();
        }

        public void DialStart(bool notAvailable, bool notFound)
        {
            // PlayDial is async void, so this returns once the dial tone starts, without waiting
            // for the follow-up tone or its errors.
            PlayDial(notAvailable, notFound);
        }

        public void RingtoneUrgent()
        {
            PlayRingtone(2);
        }

        public void Statuschange()
        {
            PlayStatuschange();
        }

        /// <summary>
        /// Returns false for null, empty or whitespace names and for any path that makes FileInfo
        /// throw, so a malformed setting counts as absent instead of raising.
        /// </summary>
        private static bool IsFilePresent(string fileName)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(fileName))
                {
                    return false;
                }

                var file = new FileInfo(fileName);
                return file.Exists;
            }
            catch
            {
                return false;
            }
        }

        private void PlayBubble(bool error = false)
        {
            try
            {
                playerClient.SoundLocation = error ? $"{AppDomain.CurrentDomain.BaseDirectory}Sounds\\notification_error.wav" : $"{AppDomain.CurrentDomain.BaseDirectory}Sounds\\notification_bubble.wav";
                // Load reads the whole file on the calling thread before Play starts it, so a bad
                // file fails inside this try.
                playerClient.Load();
                playerClient.Play();
            }
            catch (Exception ex)
            {
                logonService.HandleException(ex);
            }
        }

        private void PlayChat(bool incoming)
        {
            try
            {
                playerChat.SoundLocation = incoming ? $"{AppDomain.CurrentDomain.BaseDirectory}Sounds\\chat_in.wav" : $"{AppDomain.CurrentDomain.BaseDirectory}Sounds\\chat_out.wav";
                playerChat.Load();
                playerChat.Play();
            }
            catch (Exception ex)
            {
                logonService.HandleException(ex);
            }
        }

        private void PlayDispatch()
        {
            try
            {
                // With no user settings there is neither a configured file nor a default, so
                // dispatch plays nothing.
                if (logonService.UserSettings == null) return;
                if (!IsFilePresent(logonService.UserSettings.SoundfileDispatch)) return;
                playerSessionDispatch.SoundLocation = logonService.UserSettings.SoundfileDispatch;
                playerSessionDispatch.Load();
                playerSessionDispatch.Play();
            }
            catch (InvalidOperationException exInv)
            {
                // The message must match this English text exactly; any other
                // InvalidOperationException ends here without reaching HandleException.
                if (exInv.Message.Equals("Sound API only supports playing PCM wave files."))
                {
                    //Reset dispatching sound to default
                    logonService.UserSettings.SoundfileDispatch = "";
                    // The save task is discarded, so playback does not wait for it and this method
                    // does not see a failed save.
                    _ = logonService.SaveUserSettingsAsync();
                }
            }
            catch (Exception ex)
            {
                logonService.HandleException(ex);
            }
        }

        private async void PlayDial(bool notAvailable, bool notFound)
        {
            // Each start takes a new number from the shared counter before the await, so only the
            // latest DialStart with no DialStop after it passes the check below.
            var dial = ++dialCount;
            try
            {
                //Phone dial sound on
                playerDial.SoundLocation = $"{AppDomain.CurrentDomain.BaseDirectory}Sounds\\phone_dial.wav";
                playerDial.LoadAsync();
                playerDial.Play();

                // The dial tone plays for two seconds before the busy or ringing tone replaces it;
                // after a DialStop or another DialStart during this wait, this one stops here.
                await Task.Delay(2000);
                if (dial != dialCount)
                {
                    return;
                }

                //Tone
                if (notAvailable || notFound)
                {
                    // Either flag selects the busy tone; the ringing tone is used only when both
                    // are false.
                    playerDial.SoundLocation = $"{AppDomain.CurrentDomain.BaseDirectory}Sounds\\phone_busy.wav";
                }
                else
                {
                    playerDial.SoundLocation = $"{AppDomain.CurrentDomain.BaseDirectory}Sounds\\phone_call.wav";
                }
                playerDial.LoadAsync();
                // Loops until DialStop or the next DialStart replaces the location on this player;
                // RingtoneStop does not touch it.
                playerDial.PlayLooping();
            }
            catch (Exception ex)
            {
                logonService.HandleException(ex);
            }
        }

        private void PlayRingtone(int sound)
        {
            try
            {
                // Stays empty for any number other than 1 or 2; the callers in this class pass
                // only those two.
                var path = "";
                switch (sound)
                {
                    case 1:
                        // A custom ringtone is used only if settings exist and the file is
                        // present, so a deleted custom file falls back to ringtone.wav without an
                        // error.
                        if (logonService.UserSettings != null && IsFilePresent(logonService.UserSettings.SoundfileRingtone))
                        {
                            path = logonService.UserSettings.SoundfileRingtone;
                        }
                        else
                        {
                            path = $"{AppDomain.CurrentDomain.BaseDirectory}Sounds\\ringtone.wav";
                        }
                        break;
                    case 2:
                        if (logonService.UserSettings != null && IsFilePresent(logonService.UserSettings.SoundfileRingtoneUrgent))
                        {
                            path = logonService.UserSettings.SoundfileRingtoneUrgent;
                        }
                        else
                        {
                            path = $"{AppDomain.CurrentDomain.BaseDirectory}Sounds\\ringtone_urgent.wav";
                        }
                        break;
                }

                playerRingtone.SoundLocation = path;
                playerRingtone.Load();
                playerRingtone.Play();
            }
            catch (InvalidOperationException exInv)
            {
                // Both ringtone settings are cleared even when only one was played, because the
                // catch does not know which case ran.
                if (exInv.Message.Equals("Sound API only supports playing PCM wave files."))
                {
                    //Reset ringtones to default
                    logonService.UserSettings.SoundfileRingtoneUrgent = "";
                    logonService.UserSettings.SoundfileRingtone = "";
                    _ = logonService.SaveUserSettingsAsync();
                }
            }
            catch (Exception ex)
            {
                logonService.HandleException(ex);
            }
        }

        private void PlaySessionNotification(int sound)
        {
            try
            {
                var path = "";
                switch (sound)
                {
                    case 1:
                        if (logonService.UserSettings != null && IsFilePresent(logonService.UserSettings.SoundfileFire))
                        {
                            path = logonService.UserSettings.SoundfileFire;
                        }
                        else
                        {
                            path = $"{AppDomain.CurrentDomain.BaseDirectory}Sounds\\notification_fire.wav";
                        }

                        break;
                    case 2:
                        // Info always uses the bundled file; no user setting overrides it.
                        path = $"{AppDomain.CurrentDomain.BaseDirectory}Sounds\\notification_info.wav";
                        break;
                    case 3:
                        if (logonService.UserSettings != null && IsFilePresent(logonService.UserSettings.SoundfileReminder))
                        {
                            path = logonService.UserSettings.SoundfileReminder;
                        }
                        else
                        {
                            path = $"{AppDomain.CurrentDomain.BaseDirectory}Sounds\\notification_reminder.wav";
                        }

                        break;
                    case 4:
                        if (logonService.UserSettings != null && IsFilePresent(logonService.UserSettings.SoundfileSpeakrequest))
                        {
                            path = logonService.UserSettings.SoundfileSpeakrequest;
                        }
                        else
                        {
                            path = $"{AppDomain.CurrentDomain.BaseDirectory}Sounds\\notification_speak.wav";
                        }
                        break;
                }
                playerSessionNotification.SoundLocation = path;
                playerSessionNotification.Load();
                playerSessionNotification.Play();
            }
            catch (InvalidOperationException exInv)
            {
                // All three configurable notification settings are reset together, whichever one
                // failed.
                if (exInv.Message.Equals("Sound API only supports playing PCM wave files."))
                {
                    //Reset notifications to default
                    logonService.UserSettings.SoundfileFire = "";
                    logonService.UserSettings.SoundfileReminder = "";
                    logonService.UserSettings.SoundfileSpeakrequest = "";
                    _ = logonService.SaveUserSettingsAsync();
                }
            }
            catch (Exception ex)
            {
                logonService.HandleException(ex);
            }
        }

        private void PlaySessionRadio(int sound)
        {
            try
            {
                var path = "";
                switch (sound)
                {
                    case 1:
                        if (logonService.UserSettings != null && IsFilePresent(logonService.UserSettings.SoundfileRadioIn))
                        {
                            path = logonService.UserSettings.SoundfileRadioIn;
                        }
                        else
                        {
                            path = $"{AppDomain.CurrentDomain.BaseDirectory}Sounds\\radio_in.wav";
                        }
                        break;
                    case 2:
                        if (logonService.UserSettings != null && IsFilePresent(logonService.UserSettings.SoundfileRadioOut))
                        {
                            path = logonService.UserSettings.SoundfileRadioOut;
                        }
                        else
                        {
                            path = $"{AppDomain.CurrentDomain.BaseDirectory}Sounds\\radio_out.wav";
                        }
                        break;
                }

                // For numbers other than 1 or 2 the path is still empty, and the method returns
                // without touching the player.
                if (string.IsNullOrWhiteSpace(path)) return;

                playerSessionRadio.SoundLocation = path;
                playerSessionRadio.Load();
                playerSessionRadio.Play();
            }
            catch (InvalidOperationException exInv)
            {
                if (exInv.Message.Equals("Sound API only supports playing PCM wave files."))
                {
                    //Reset radio sounds to default
                    logonService.UserSettings.SoundfileRadioIn = "";
                    // Both radio settings are cleared together, as with the ringtones.
                    logonService.UserSettings.SoundfileRadioOut = "";
                    _ = logonService.SaveUserSettingsAsync();
                }
            }
            catch (Exception ex)
            {
                logonService.HandleException(ex);
            }
        }

        private void PlayStatuschange()
        {
            try
            {
                // Like dispatch, the status-change sound has no bundled default and needs both
                // settings and an existing file.
                if (logonService.UserSettings == null) return;
                if (!IsFilePresent(logonService.UserSettings.SoundfileStatuschange)) return;
                playerSessionStatuschange.SoundLocation = logonService.UserSettings.SoundfileStatuschange;
                playerSessionStatuschange.Load();
                playerSessionStatuschange.Play();
            }
            catch (InvalidOperationException exInv)
            {
                // Clearing the setting makes the early return above stop further attempts until
                // the user picks a new file.
                if (exInv.Message.Equals("Sound API only supports playing PCM wave files."))
                {
                    //Reset status change sound to default
                    logonService.UserSettings.SoundfileStatuschange = "";
                    _ = logonService.SaveUserSettingsAsync();
                }
            }
            catch (Exception ex)
            {
                logonService.HandleException(ex);
            }
        }
    }
}
