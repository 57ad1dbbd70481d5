/*
 * Animates properties of a UISprite: offset as a Vector2, localScale and pixelSize as Vector3, and
 * color as a Color. As in the other Motion subclasses, each builder records the target, flag,
 * motion kind and value type, copies the flag's integer into wapperPropertyFlag, and hands the
 * instance to EaseMotion.AddMotionByObject. The two overrides then read and write the sprite
 * property that flag selects, so the flag set by the most recent builder decides which property
 * they touch.
 */
using UnityEngine;

namespace MotionLibrary
{
    public class UISpriteMotion : Motion
    {
        /// <summary>
        /// Defaults to offset (0) until a builder assigns it.
        /// </summary>
        public UISpriteMotion.Flag flag;

        /// <summary>
        /// offset is 0, localScale 1, color 2 and pixelSize 3. UIWidgetMotion numbers color as 0
        /// and pixelSize as 1, so the same property name maps to different wapperPropertyFlag
        /// values in the two classes.
        /// </summary>
        public enum Flag
        {
            offset,
            localScale,
            color,
            pixelSize,
        }

        /// <summary>
        /// offset is the only property in this class typed as Vector2, so its builders take Vector2
        /// values and set PropertyType.Vector2. Move supplies both start and end.
        /// </summary>
        public Motion offsetMove(UISprite target, Vector2 start, Vector2 end)
        {
            this.target = target;
            this.flag = Flag.offset;
            this.type = MotionType.Move;
            this.propertyType = PropertyType.Vector2;
            this.start = start;
            this.end = end;
            // Copies 0, the integer of Flag.offset, from the field assigned just above.
            this.wapperPropertyFlag = (int)flag;
            EaseMotion.AddMotionByObject(this);
            return this;
        }

        /// <summary>
        /// Only end is assigned; start is left as it already was on this instance.
        /// </summary>
        public Motion offsetTo(UISprite target, Vector2 end)
        {
            this.target = target;
            this.flag = Flag.offset;
            this.type = MotionType.To;
            this.propertyType = PropertyType.Vector2;
            this.end = end;
            this.wapperPropertyFlag = (int)flag;
            EaseMotion.AddMotionByObject(this);
            return this;
        }

        /// <summary>
        /// Only start is assigned; end is left as it already was on this instance.
        /// </summary>
        public Motion offsetFrom(UISprite target, Vector2 start)
        {
            this.target = target;
            this.flag = Flag.offset;
            this.type = MotionType.From;
            this.propertyType = PropertyType.Vector2;
            this.start = start;
            this.wapperPropertyFlag = (int)flag;
            EaseMotion.AddMotionByObject(this);
            return this;
        }

        /// <summary>
        /// Addresses the sprite's own localScale property. The flag is 1 here but 9 in
        /// TransformMotion.
        /// </summary>
        public Motion localScaleMove(UISprite target, Vector3 start, Vector3 end)
        {
            this.target = target;
            this.flag = Flag.localScale;
            this.type = MotionType.Move;
            this.propertyType = PropertyType.Vector3;
            this.start = start;
            this.end = end;
            // Copies 1, the integer of Flag.localScale in this class.
            this.wapperPropertyFlag = (int)flag;
            EaseMotion.AddMotionByObject(this);
            return this;
        }

        /// <summary>
        /// Supplies only the final scale.
        /// </summary>
        public Motion localScaleTo(UISprite target, Vector3 end)
        {
            this.target = target;
            this.flag = Flag.localScale;
            this.type = MotionType.To;
            this.propertyType = PropertyType.Vector3;
            this.end = end;
            this.wapperPropertyFlag = (int)flag;
            EaseMotion.AddMotionByObject(this);
            return this;
        }

        /// <summary>
        /// Supplies only the starting scale.
        /// </summary>
        public Motion localScaleFrom(UISprite target, Vector3 start)
        {
            this.target = target;
            this.flag = Flag.localScale;
            this.type = MotionType.From;
            this.propertyType = PropertyType.Vector3;
            this.start = start;
            this.wapperPropertyFlag = (int)flag;
            EaseMotion.AddMotionByObject(this);
            return this;
        }


        /// <summary>
        /// The color builders take Color values and set PropertyType.Color; Flag.color is 2 in this
        /// class.
        /// </summary>
        public Motion colorMove(UISprite target, Color start, Color end)
        {
            this.target = target;
            this.flag = Flag.color;
            this.type = MotionType.Move;
            this.propertyType = PropertyType.Color;
            this.start = start;
            this.end = end;
			this.wapperPropertyFlag = (int)flag;
            EaseMotion.AddMotionByObject(this);
            return this;
        }

        /// <summary>
        /// Supplies only the final color.
        /// </summary>
        public Motion colorTo(UISprite target, Color end)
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

        /// <summary>
        /// Supplies only the starting color.
        /// </summary>
        public Motion colorFrom(UISprite target, Color start)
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
		/// pixelSize is handled as a Vector3 in the builders, which matches the (Vector3) unbox in
		/// SetOutputToTargetProperty.
		/// </summary>
		public Motion pixelSizeMove(UISprite target, Vector3 start, Vector3 end)
        {
            this.target = target;
            this.flag = Flag.pixelSize;
            this.type = MotionType.Move;
            this.propertyType = PropertyType.Vector3;
            this.start = start;
            this.end = end;
			// Copies 3, the integer of Flag.pixelSize in this class.
			this.wapperPropertyFlag = (int)flag;
            EaseMotion.AddMotionByObject(this);
            return this;
        }
		
		/// <summary>
		/// Supplies only the final pixel size.
		/// </summary>
		public Motion pixelSizeTo(UISprite target, Vector3 end)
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
		
        /// <summary>
        /// Supplies only the starting pixel size.
        /// </summary>
        public Motion pixelSizeFrom(UISprite target, Vector3 start)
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
        /// Writes output to the sprite property that flag names. target must be a UISprite or the
        /// cast throws InvalidCastException, and output must box exactly the type its case unboxes.
        /// A flag outside the four members writes nothing.
        /// </summary>
        protected override void SetOutputToTargetProperty(object target, object output)
        {
            UISprite t = (UISprite)target;
            switch(flag)
            {
                case Flag.offset:
                    // offset unboxes as Vector2. A boxed Vector3 would throw here even though
                    // Vector3 converts to Vector2 implicitly, because unboxing needs the exact
                    // type.
                    t.offset = (Vector2)output;
                    break;
                case Flag.localScale:
                    t.localScale = (Vector3)output;
                    break;
				case Flag.color:
                    t.color = (Color)output;
                    break;
				case Flag.pixelSize:
                    t.pixelSize = (Vector3)output;
                    break;
            }
        }

        /// <summary>
        /// Returns the current value of the selected property as a boxed object, for example the
        /// sprite's Color when flag is color.
        /// </summary>
        protected override object GetInputTargetProperty(object target)
        {
            UISprite t = (UISprite)target;
            switch (flag)
            {
                 case Flag.offset:
                    return t.offset;
                case Flag.localScale:
                    return t.localScale;
				case Flag.color:
					return t.color;
				case Flag.pixelSize:
					return t.pixelSize;
			}

            // Only a flag value outside the four members reaches this null.
            return null;
        }
    }
}
