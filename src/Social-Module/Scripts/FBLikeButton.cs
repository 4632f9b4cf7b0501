/*
 * Declares four like-button style names, numbered 0 to 3 by default.
 */
using UnityEngine;
using atlas.SocialLib;

namespace atlas.SocialLib
{
	public enum FBLikeButtonStyle {
		FB_LIKE_BUTTON_STYLE_STANDARD,
		FB_LIKE_BUTTON_STYLE_BOXCOUNT,
		FB_LIKE_BUTTON_STYLE_BUTTON,
		FB_LIKE_BUTTON_STYLE_COUNT,
	}
}
