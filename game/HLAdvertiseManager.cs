using UnityEngine;

public static class HLAdvertiseManager
{
	public static class AndroidGravity
	{
		/** Constant indicating that no gravity has been set **/
		public const int NO_GRAVITY = 0x0000;

		/** Raw bit indicating the gravity for an axis has been specified. */
		public const int AXIS_SPECIFIED = 0x0001;

		/** Raw bit controlling how the left/top edge is placed. */
		public const int AXIS_PULL_BEFORE = 0x0002;
        /** Raw bit controlling how the right/bottom edge is placed. */
        public const int AXIS_PULL_AFTER = 0x0004;
        /** Raw bit controlling whether the right/bottom edge is clipped to its
         * container, based on the gravity direction being applied. */
        public const int AXIS_CLIP = 0x0008;

        /** Bits defining the horizontal axis. */
        public const int AXIS_X_SHIFT = 0;
        /** Bits defining the vertical axis. */
        public const int AXIS_Y_SHIFT = 4;

        /** Push object to the top of its container, not changing its size. */
        public const int TOP = ((AXIS_PULL_BEFORE | AXIS_SPECIFIED) << AXIS_Y_SHIFT);
        /** Push object to the bottom of its container, not changing its size. */
        public const int BOTTOM = ((AXIS_PULL_AFTER | AXIS_SPECIFIED) << AXIS_Y_SHIFT);
        /** Push object to the left of its container, not changing its size. */
        public const int LEFT = ((AXIS_PULL_BEFORE | AXIS_SPECIFIED) << AXIS_X_SHIFT);
        /** Push object to the right of its container, not changing its size. */
        public const int RIGHT = ((AXIS_PULL_AFTER | AXIS_SPECIFIED) << AXIS_X_SHIFT);

        /** Place object in the vertical center of its container, not changing its
         *  size. */
        public const int CENTER_VERTICAL = ((AXIS_SPECIFIED) << AXIS_Y_SHIFT);
        /** Grow the vertical size of the object if needed so it completely fills
         *  its container. */
        public const int FILL_VERTICAL = TOP | BOTTOM;

        /** Place object in the horizontal center of its container, not changing
         *  its size. */
        public const int CENTER_HORIZONTAL = ((AXIS_SPECIFIED) << AXIS_X_SHIFT);
        /** Grow the horizontal size of the object if needed so it completely
         *  fills its container. */
        public const int FILL_HORIZONTAL = LEFT | RIGHT;

        /** Place the object in the center of its container in both the vertical
         *  and horizontal axis, not changing its size. */
        public const int CENTER = (CENTER_VERTICAL | CENTER_HORIZONTAL);

        /** Grow the horizontal and vertical size of the object if needed so it
         *  completely fills its container. */
        public const int FILL = (FILL_VERTICAL | FILL_HORIZONTAL);

        /** Flag to clip the top and bottom edges of the object to the parent's
         * bounds. */
        public const int CLIP_VERTICAL = 0x80;
        /** Flag to clip the left and right edges of the object to the parent's
         * bounds. */
        public const int CLIP_HORIZONTAL = 0x08;

        /** Raw bit controlling whether a left/right gravity refers to layout or
         * absolute direction. */
        public const int RELATIVE_LAYOUT_DIRECTION = 0x00800000;

        /**
         * Binary mask to get the horizontal gravity of a gravity.
         */
        public const int HORIZONTAL_GRAVITY_MASK = ((AXIS_SPECIFIED |
                AXIS_PULL_BEFORE | AXIS_PULL_AFTER) << AXIS_X_SHIFT);
        /**
         * Binary mask to get the vertical gravity a a gravity.
         */
        public const int VERTICAL_GRAVITY_MASK = ((AXIS_SPECIFIED |
                AXIS_PULL_BEFORE | AXIS_PULL_AFTER) << AXIS_Y_SHIFT);

        /** Special constant to enable clipping to an overall display along the
         *  vertical dimension. */
        public const int DISPLAY_CLIP_VERTICAL = 0x10000000;

        /** Special constant to enable clipping to an overall display along the
         *  horizontal dimension. */
        public const int DISPLAY_CLIP_HORIZONTAL = 0x01000000;

        /**
         * "Start" means the logical beginning of the axis. As there are two logical
         * text direction (left to right refered to as LTR, and right to left - RTL) "start" is equivalent to "left" in LTR mode,
         * and "right" in RTL mode.
         */
        public const int START = 0x00800000 | LEFT;
        /**
         * "End" means the logical end of the axis. As there are two logical
         * text direction (left to right - LTR, and right to left - RTL) "end" is equivalent to "right" in LTL mode,
         * and "left" in RTL mode.
         */
        public const int END = 0x00800000 | RIGHT;

        /**
         * Binary mask to get the relative horizontal gravity of a gravity.
         */
         public const int RELATIVE_HORIZONTAL_GRAVITY_MASK = START | END;
	}
	
	const string publishId = "YOUR_ADMOB_AD_UNIT_ID";
	
	private static AndroidJavaObject adviewManager;

	public static void Initialize()
	{
		if (adviewManager == null)
		{
			adviewManager = new AndroidJavaObject("com.Upstream.Admob.AdmobManager");
			adviewManager.Call("init", publishId, AndroidGravity.BOTTOM);
		}
	}
	
	public static void ShowAd()
	{
		if (adviewManager != null)
		{
			adviewManager.Call("showAd");
		}
	}
	
	public static void HideAd()
	{
		if (adviewManager != null)
		{
			adviewManager.Call("hideAd");
		}
	}
}
