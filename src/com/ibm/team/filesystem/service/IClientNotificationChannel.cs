/*
 * Lets callers subscribe and unsubscribe notification event handlers under a string key.
 */
using com.ibm.team.filesystem.service.fsdaemon;
using System;

namespace com.ibm.team.filesystem.service
{
 public interface IClientNotificationChannel
 {
  void AddListener(string key, System.EventHandler<NotificationEventArgs> ev);
  void RemoveListener(string key, System.EventHandler<NotificationEventArgs> value);
 }
}
