/*
 * Defines how a clip player is driven: a scale mode plus play, pause, resume and stop calls. Play
 * takes an AnimatedClip with an optional start delay and loops by default.
 */
using UnityEngine;

namespace EasyMobile
{
	/// <summary>
	/// None is 0, so an enum field of this type that is never assigned holds None.
	/// </summary>
	public enum ClipPlayerScaleMode
	{
		None,
		AutoHeight,
		AutoWidth
	}

	/// <summary>
	/// A clip player is used to play the given video clip.
	/// </summary>
	public interface IClipPlayer
	{
		/// <summary>
		/// Gets or sets the scale mode.
		/// </summary>
		/// <value>The scale mode.</value>
		ClipPlayerScaleMode ScaleMode { get; set; }

		/// <summary>
		/// Play the specified clip, with an optional start delay and loop option.
		/// </summary>
		/// <param name="clip">The clip to play.</param>
		/// <param name="startDelay">Start delay.</param>
		/// <param name="loop">If set to <c>true</c> loop.</param>
		void Play(AnimatedClip clip, float startDelay = 0f, bool loop = true);

		/// <summary>
		/// Pause playback.
		/// </summary>
		void Pause();

		/// <summary>
		/// Resume playback.
		/// </summary>
		void Resume();

		/// <summary>
		/// Stop playback.
		/// </summary>
		void Stop();
	}

}
