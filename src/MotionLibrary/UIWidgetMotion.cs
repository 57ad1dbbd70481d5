/*
 * Animates the color and pixelSize of a UIWidget. The builders set the target, flag, motion kind
 * and value type, copy the flag's integer into wapperPropertyFlag, and pass the instance to
 * EaseMotion.AddMotionByObject. The two overrides read and write whichever of the two properties
 * flag selects; until a builder runs, flag stays at its default, color.
 */
using UnityEngine;

namespace MotionLibrary
{
    public class UIWidgetMotion : Motion
    {
        public UIWidgetMotion.Flag flag;

        /// <summary>
        /// color is 0 and pixelSize is 1; UISpriteMotion numbers the same two properties 2 and 3.
        /// </summary>
        public enum Flag
        {
			color,
			pixelSize,
        }

        /// <summary>
        /// Move sets both ends. colorTo sets only end and colorFrom sets only start, leaving the
        /// other field as it already was on this instance.
        /// </summary>
        public Motion colorMove(UIWidget target, Color start, Color end)
        {
            this.target = target;
            this.flag = Flag.color;
            this.type = MotionType.Move;
            this.propertyType = PropertyType.Color;
            this.start = start;
            this.end = end;
			// Stores 0 because flag was set to color on the line above.
			this.wapperPropertyFlag = (int)flag;
            EaseMotion.AddMotionByObject(this);
            return this;
        }

        public Motion colorTo(UIWidget target, Color end)
        {
            this.target = target;
            this.flag = Flag.color;
            this.type = MotionType.To;
            this.propertyType = PropertyType.Color;
            this.end = end;
			this.wapperPropertyFlag = (int)flag;
            EaseMotion.AddMotionByObject(this);
            return this;
        }

        public Motion colorFrom(UIWidget target, Color start)
        {
            this.target = target;
            this.flag = Flag.color;
            this.type = MotionType.From;
            this.propertyType = PropertyType.Color;
            this.start = start;
			this.wapperPropertyFlag = (int)flag;
            EaseMotion.AddMotionByObject(this);
            return this;
        }

		/// <summary>
		/// pixelSize uses PropertyType.Vector3, which matches the (Vector3) unbox in
		/// SetOutputToTargetProperty.
		/// </summary>
		public Motion pixelSizeMove(UIWidget target, Vector3 start, Vector3 end)
        {
            this.target = target;
			this.flag = Flag.pixelSize;
            this.type = MotionType.Move;
            this.propertyType = PropertyType.Vector3;
            this.start = start;
            this.end = end;
			// Stores 1, the integer of Flag.pixelSize in this class.
			this.wapperPropertyFlag = (int)flag;
            EaseMotion.AddMotionByObject(this);
            return this;
        }
		
		public Motion pixelSizeTo(UIWidget target, Vector3 end)
        {
            this.target = target;
			this.flag = Flag.pixelSize;
            this.type = MotionType.To;
            this.propertyType = PropertyType.Vector3;
            this.end = end;
			this.wapperPropertyFlag = (int)flag;
            EaseMotion.AddMotionByObject(this);
            return this;
        }
		
        public Motion pixelSizeFrom(UIWidget target, Vector3 start)
        {
            this.target = target;
			this.flag = Flag.pixelSize;
            this.type = MotionType.From;
            this.propertyType = PropertyType.Vector3;
            this.start = start;
			this.wapperPropertyFlag = (int)flag;
            EaseMotion.AddMotionByObject(this);
            return this;
        }


        /// <summary>
        /// target must be a UIWidget or the cast throws InvalidCastException. output must be a
        /// boxed Color or Vector3 to match its case, and a flag outside the two members writes
        /// nothing.
        /// </summary>
        protected override void SetOutputToTargetProperty(object target, object output)
        {
            UIWidget t = (UIWidget)target;
            switch(flag)
            {
				case Flag.color:
                    t.color = (Color)output;
                    break;
				case Flag.pixelSize:
                    t.pixelSize = (Vector3)output;
                    break;
            }
        }

        /// <summary>
        /// Returns the widget's current color or pixelSize, boxed as an object.
        /// </summary>
        protected override object GetInputTargetProperty(object target)
        {
            UIWidget t = (UIWidget)target;
            switch (flag)
            {
				case Flag.color:
					return t.color;
				case Flag.pixelSize:
					return t.pixelSize;
			}

            // Reached only when flag holds a value other than color or pixelSize.
            return null;
        }
    }
}
