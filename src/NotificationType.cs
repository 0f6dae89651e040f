/// <summary>
/// Notification severities; None is zero and the default.
/// </summary>
public enum NotificationType
{
    None,
    Message,
    Warning,
    Error
}
