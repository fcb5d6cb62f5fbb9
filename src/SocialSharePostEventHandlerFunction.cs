/// <summary>
/// The event definition for social share post results.
/// </summary>
public delegate void SocialSharePostEventHandlerFunction();
