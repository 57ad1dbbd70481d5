/*
 * Animates a single float, the size stored in a StoreAward's data, through the base Motion.
 * sizeMove, sizeTo and sizeFrom set the target, the flag, the motion kind and PropertyType.Float,
 * then pass this instance to EaseMotion.AddMotionByObject. The two overrides read and write
 * t.data.size for whichever flag is set.
 */
using UnityEngine;

namespace MotionLibrary
{
    public class StoreAwardMotion : Motion
    {
        public StoreAwardMotion.Flag flag;

        /// <summary>
        /// size is the only member and has the integer value 0, so every builder here stores 0 in
        /// wapperPropertyFlag.
        /// </summary>
        public enum Flag
        {
            size,
        }

        /// <summary>
        /// The Move form takes both start and end. sizeTo sets only end and sizeFrom sets only
        /// start, leaving the other field as it already was on this instance.
        /// </summary>
        public Motion sizeMove(StoreAward target, float start, float end)
        {
            this.target = target;
            this.flag = Flag.size;
            this.type = MotionType.Move;
            this.propertyType = PropertyType.Float;
            this.start = start;
            this.end = end;
            // flag is assigned on the line above first because this line copies the field, not the
            // enum literal.
            this.wapperPropertyFlag = (int)flag;
            EaseMotion.AddMotionByObject(this);
            return this;
        }

        public Motion sizeTo(StoreAward target, float end)
        {
            this.target = target;
            this.flag = Flag.size;
            this.type = MotionType.To;
            this.propertyType = PropertyType.Float;
            this.end = end;
            this.wapperPropertyFlag = (int)flag;
            EaseMotion.AddMotionByObject(this);
            return this;
        }

        public Motion sizeFrom(StoreAward target, float start)
        {
            this.target = target;
            this.flag = Flag.size;
            this.type = MotionType.From;
            this.propertyType = PropertyType.Float;
            this.start = start;
            this.wapperPropertyFlag = (int)flag;
            EaseMotion.AddMotionByObject(this);
            return this;
        }

        protected override void SetOutputToTargetProperty(object target, object output)
        {
            // target must be a StoreAward, or this cast throws InvalidCastException.
            StoreAward t = (StoreAward)target;
            switch(flag)
            {
                case Flag.size:
                    // output must be a boxed float. A boxed double or int would throw
                    // InvalidCastException at this unbox, because unboxing needs the exact type.
                    t.data.size = (float)output;
                    break;
            }
        }

        protected override object GetInputTargetProperty(object target)
        {
            StoreAward t = (StoreAward)target;
            switch (flag)
            {
                case Flag.size:
                   return t.data.size;
            }

            // Reached only if flag holds a value other than size.
            return null;
        }
    }
}
