/*
 * Inherits every share method unchanged, so it runs the simulated base behaviour.
 */
using UnityEngine;

public class iOSSocialShare : SocialShareBase {

}
