using UnityEngine;

/// <summary>
/// Adds nothing, so on Android every share currently runs the base simulation.
/// </summary>
public class AndroidSocialShare : SocialShareBase {

}
