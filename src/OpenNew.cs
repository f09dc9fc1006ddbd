/*
 * Animator state behaviour with no overrides, so it changes no state's behaviour.
 */
using UnityEngine;

public class OpenNew : StateMachineBehaviour {}
