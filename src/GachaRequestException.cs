/*
 * Carries a MenuFeedbackEnum so callers can show the matching feedback text.
 */
using UnityEngine;
using System;

public class GachaRequestException : Exception
{
    public GachaRequestException(string message, MenuFeedbackEnum errorType) : base(message)
    {
        ErrorType = errorType;
    }

    public MenuFeedbackEnum ErrorType { get; set; }
}
