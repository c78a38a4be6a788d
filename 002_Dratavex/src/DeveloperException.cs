using System;

/// <summary>
/// Thrown for a mistake in how the game is set up or called, not for a player's action.
/// </summary>
public class DeveloperException : Exception
{
    public DeveloperException(string message) : base(message)
    {
    }
}
