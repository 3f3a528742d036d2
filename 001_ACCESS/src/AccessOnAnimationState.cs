/*
 * Fires the inherited event when the watched clip starts or stops playing, by comparing each
 * frame's playing state with the last one seen.
 */
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class AccessOnAnimationState : AccessEventHandler {
    public AnimationClip animationClip;
    public bool ifStart;
    public bool ifStop;

    private bool _lastPlayingState;
    private Animation _animation;

    private void Start() {
        _animation = animation;
        _lastPlayingState = _animation.clip == animationClip && _animation.isPlaying;
    }

    private void Update() {
        // State is tracked only while the Animation's clip is animationClip, so another clip
        // neither fires nor updates the stored state.
        if (_animation.clip == animationClip && _animation.isPlaying != _lastPlayingState) {
            _lastPlayingState = _animation.isPlaying;
            if (ifStart && _animation.isPlaying) {
                OnEvent();
            }
            else if (ifStop && !_animation.isPlaying) {
                OnEvent();
            }
        }
    }
}
