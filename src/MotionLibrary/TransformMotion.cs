/*
 * Animates one Transform property per instance. Each builder stores the target Transform and picks
 * the property through flag. It also sets the motion kind (Move supplies both ends, To only an
 * end, From only a start) and the value type. It then passes the configured instance to
 * EaseMotion.AddMotionByObject. The two overrides convert between boxed object values and the
 * concrete Transform property that flag names, reading it in GetInputTargetProperty and writing it
 * in SetOutputToTargetProperty. flag is state shared by the builders and both overrides; if no
 * builder has run, it keeps its default of position.
 */
using UnityEngine;

namespace MotionLibrary
{
    public class TransformMotion : Motion
    {
        /// <summary>
        /// This is the value both overrides switch on. Builders set it, and its default is
        /// Flag.position because that member is 0.
        /// </summary>
        public TransformMotion.Flag flag;

        /// <summary>
        /// Each member's integer value is what the builders copy into wapperPropertyFlag: position
        /// is 0, localPosition 1, eulerAngles 2, localEulerAngles 3, and so on up to localScale at
        /// 9. Inserting or reordering members changes these integers.
        /// </summary>
        public enum Flag
        {
            position,
            localPosition,
            eulerAngles,
            localEulerAngles,
            right,
            up,
            forward,
            rotation,
            localRotation,
            localScale,
        }

        /// <summary>
        /// In the Move form the caller supplies both start and end. For example, positionMove(t,
        /// Vector3.zero, Vector3.up) stores flag position, start (0,0,0) and end (0,1,0).
        /// </summary>
        public Motion positionMove(Transform target, Vector3 start, Vector3 end)
        {
            this.target = target;
            // flag must be assigned before wapperPropertyFlag below, because that line copies the
            // field rather than the enum literal. Swapping the two lines would store the integer
            // of whatever flag this instance held before.
            this.flag = Flag.position;
            this.type = MotionType.Move;
            this.propertyType = PropertyType.Vector3;
            this.start = start;
            this.end = end;
            // The value stored here is 0, the integer of Flag.position.
            this.wapperPropertyFlag = (int)flag;
            // The hand-off comes after all the fields this builder sets, so
            // EaseMotion.AddMotionByObject receives the instance with those values already in
            // place.
            EaseMotion.AddMotionByObject(this);
            // The return type is the base Motion, so a caller chaining further calls sees only
            // Motion members. Calling a second builder on the same instance overwrites the target,
            // flag and kind set by the first.
            return this;
        }

        /// <summary>
        /// In the To form only end is assigned; start is left as it already was on this instance.
        /// </summary>
        public Motion positionTo(Transform target, Vector3 end)
        {
            this.target = target;
            this.flag = Flag.position;
            this.type = MotionType.To;
            this.propertyType = PropertyType.Vector3;
            this.end = end;
			this.wapperPropertyFlag = (int)flag;
            EaseMotion.AddMotionByObject(this);
            return this;
        }

        /// <summary>
        /// In the From form only start is assigned; end is left as it already was on this instance.
        /// </summary>
        public Motion positionFrom(Transform target, Vector3 start)
        {
            this.target = target;
            this.flag = Flag.position;
            this.type = MotionType.From;
            this.propertyType = PropertyType.Vector3;
            this.start = start;
			this.wapperPropertyFlag = (int)flag;
            EaseMotion.AddMotionByObject(this);
            return this;
        }

        /// <summary>
        /// Follows the same pattern as positionMove, but the flag addresses localPosition, so the
        /// values are relative to the parent rather than to world space.
        /// </summary>
        public Motion localPositionMove(Transform target, Vector3 start, Vector3 end)
        {
            this.target = target;
            this.flag = Flag.localPosition;
            this.type = MotionType.Move;
            this.propertyType = PropertyType.Vector3;
            this.start = start;
            this.end = end;
			// Stores 1, the integer of Flag.localPosition.
			this.wapperPropertyFlag = (int)flag;
            EaseMotion.AddMotionByObject(this);
            return this;
        }

        /// <summary>
        /// Supplies only the final local position; start is not touched.
        /// </summary>
        public Motion localPositionTo(Transform target, Vector3 end)
        {
            this.target = target;
            this.flag = Flag.localPosition;
            this.type = MotionType.To;
            this.propertyType = PropertyType.Vector3;
            this.end = end;
			this.wapperPropertyFlag = (int)flag;
            EaseMotion.AddMotionByObject(this);
            return this;
        }

        /// <summary>
        /// Supplies only the starting local position; end is not touched.
        /// </summary>
        public Motion localPositionFrom(Transform target, Vector3 start)
        {
            this.target = target;
            this.flag = Flag.localPosition;
            this.type = MotionType.From;
            this.propertyType = PropertyType.Vector3;
            this.start = start;
			this.wapperPropertyFlag = (int)flag;
            EaseMotion.AddMotionByObject(this);
            return this;
        }

        /// <summary>
        /// Drives the world-space Euler angles, in degrees, as a Vector3.
        /// </summary>
        public Motion eulerAnglesMove(Transform target, Vector3 start, Vector3 end)
        {
            this.target = target;
            this.flag = Flag.eulerAngles;
            this.type = MotionType.Move;
            this.propertyType = PropertyType.Vector3;
            this.start = start;
            this.end = end;
			// Stores 2, the integer of Flag.eulerAngles.
			this.wapperPropertyFlag = (int)flag;
            EaseMotion.AddMotionByObject(this);
			return this;
        }

        /// <summary>
        /// Supplies only the final world Euler angles.
        /// </summary>
        public Motion eulerAnglesTo(Transform target, Vector3 end)
        {
            this.target = target;
            this.flag = Flag.eulerAngles;
            this.type = MotionType.To;
            this.propertyType = PropertyType.Vector3;
            this.end = end;
			this.wapperPropertyFlag = (int)flag;
            EaseMotion.AddMotionByObject(this);
            return this;
        }

        /// <summary>
        /// Supplies only the starting world Euler angles.
        /// </summary>
        public Motion eulerAnglesFrom(Transform target, Vector3 start)
        {
            this.target = target;
            this.flag = Flag.eulerAngles;
            this.type = MotionType.From;
            this.propertyType = PropertyType.Vector3;
            this.start = start;
			this.wapperPropertyFlag = (int)flag;
            EaseMotion.AddMotionByObject(this);
            return this;
        }

        /// <summary>
        /// Mirrors the eulerAngles builders but addresses the rotation relative to the parent.
        /// TestMotion calls this method with the Transform's current local angles as start.
        /// </summary>
        public Motion localEulerAnglesMove(Transform target, Vector3 start, Vector3 end)
        {
            this.target = target;
            this.flag = Flag.localEulerAngles;
            this.type = MotionType.Move;
            this.propertyType = PropertyType.Vector3;
            this.start = start;
            this.end = end;
			// Stores 3, the same integer that TestMotion passes to EaseMotion.Pause.
			this.wapperPropertyFlag = (int)flag;
            EaseMotion.AddMotionByObject(this);
            return this;
        }

        /// <summary>
        /// Supplies only the final local Euler angles.
        /// </summary>
        public Motion localEulerAnglesTo(Transform target, Vector3 end)
        {
            this.target = target;
            this.flag = Flag.localEulerAngles;
            this.type = MotionType.To;
            this.propertyType = PropertyType.Vector3;
            this.end = end;
			this.wapperPropertyFlag = (int)flag;
            EaseMotion.AddMotionByObject(this);
            return this;
        }

        /// <summary>
        /// Supplies only the starting local Euler angles.
        /// </summary>
        public Motion localEulerAnglesFrom(Transform target, Vector3 start)
        {
            this.target = target;
            this.flag = Flag.localEulerAngles;
            this.type = MotionType.From;
            this.propertyType = PropertyType.Vector3;
            this.start = start;
			this.wapperPropertyFlag = (int)flag;
            EaseMotion.AddMotionByObject(this);
            return this;
        }

        /// <summary>
        /// right, up and forward carry a direction vector. Writing any of them in
        /// SetOutputToTargetProperty rotates the Transform so that axis points along the value; it
        /// does not move the Transform.
        /// </summary>
        public Motion rightMove(Transform target, Vector3 start, Vector3 end)
        {
            this.target = target;
            this.flag = Flag.right;
            this.type = MotionType.Move;
            this.propertyType = PropertyType.Vector3;
            this.start = start;
            this.end = end;
			// Stores 4; the up builders store 5 and the forward builders store 6.
			this.wapperPropertyFlag = (int)flag;
            EaseMotion.AddMotionByObject(this);
            return this;
        }

		/// <summary>
		/// Supplies only the final direction for the right axis.
		/// </summary>
		public Motion rightTo(Transform target, Vector3 end)
        {
            this.target = target;
            this.flag = Flag.right;
            this.type = MotionType.To;
            this.propertyType = PropertyType.Vector3;
            this.end = end;
			this.wapperPropertyFlag = (int)flag;
            EaseMotion.AddMotionByObject(this);
            return this;
        }

        /// <summary>
        /// Supplies only the starting direction for the right axis.
        /// </summary>
        public Motion rightFrom(Transform target, Vector3 start)
        {
            this.target = target;
            this.flag = Flag.right;
            this.type = MotionType.From;
            this.propertyType = PropertyType.Vector3;
            this.start = start;
			this.wapperPropertyFlag = (int)flag;
            EaseMotion.AddMotionByObject(this);
            return this;
        }

        /// <summary>
        /// Drives the Transform's up axis; the value written rotates the object rather than moving
        /// it.
        /// </summary>
        public Motion upMove(Transform target, Vector3 start, Vector3 end)
        {
            this.target = target;
            this.flag = Flag.up;
            this.type = MotionType.Move;
            this.propertyType = PropertyType.Vector3;
            this.start = start;
            this.end = end;
			this.wapperPropertyFlag = (int)flag;
            EaseMotion.AddMotionByObject(this);
            return this;
        }

		/// <summary>
		/// Supplies only the final up direction.
		/// </summary>
		public Motion upTo(Transform target, Vector3 end)
        {
            this.target = target;
            this.flag = Flag.up;
            this.type = MotionType.To;
            this.propertyType = PropertyType.Vector3;
            this.end = end;
			this.wapperPropertyFlag = (int)flag;
            EaseMotion.AddMotionByObject(this);
            return this;
        }

        /// <summary>
        /// Supplies only the starting up direction.
        /// </summary>
        public Motion upFrom(Transform target, Vector3 start)
        {
            this.target = target;
            this.flag = Flag.up;
            this.type = MotionType.From;
            this.propertyType = PropertyType.Vector3;
            this.start = start;
			this.wapperPropertyFlag = (int)flag;
            EaseMotion.AddMotionByObject(this);
            return this;
        }

        /// <summary>
        /// Drives the forward axis. For example, a final value of (0,0,1) turns the Transform to
        /// face world +Z.
        /// </summary>
        public Motion forwardMove(Transform target, Vector3 start, Vector3 end)
        {
            this.target = target;
            this.flag = Flag.forward;
            this.type = MotionType.Move;
            this.propertyType = PropertyType.Vector3;
            this.start = start;
            this.end = end;
			this.wapperPropertyFlag = (int)flag;
            EaseMotion.AddMotionByObject(this);
            return this;
        }

		/// <summary>
		/// Supplies only the final forward direction.
		/// </summary>
		public Motion forwardTo(Transform target, Vector3 end)
        {
            this.target = target;
            this.flag = Flag.forward;
            this.type = MotionType.To;
            this.propertyType = PropertyType.Vector3;
            this.end = end;
			this.wapperPropertyFlag = (int)flag;
            EaseMotion.AddMotionByObject(this);
            return this;
        }

        /// <summary>
        /// Supplies only the starting forward direction.
        /// </summary>
        public Motion forwardFrom(Transform target, Vector3 start)
        {
            this.target = target;
            this.flag = Flag.forward;
            this.type = MotionType.From;
            this.propertyType = PropertyType.Vector3;
            this.start = start;
			this.wapperPropertyFlag = (int)flag;
            EaseMotion.AddMotionByObject(this);
            return this;
        }

        /// <summary>
        /// The rotation builders use PropertyType.Quaternion. Their start and end are Quaternions,
        /// held in the same start and end fields that the Vector3 builders use.
        /// </summary>
        public Motion rotationMove(Transform target, Quaternion start, Quaternion end)
        {
            this.target = target;
            this.flag = Flag.rotation;
            this.type = MotionType.Move;
            // For this flag, SetOutputToTargetProperty unboxes output as a Quaternion. Any other
            // boxed type reaching it would throw InvalidCastException.
            this.propertyType = PropertyType.Quaternion;
            this.start = start;
            this.end = end;
			// Stores 7, the integer of Flag.rotation.
			this.wapperPropertyFlag = (int)flag;
            EaseMotion.AddMotionByObject(this);
            return this;
        }

		/// <summary>
		/// Supplies only the final world rotation.
		/// </summary>
		public Motion rotationTo(Transform target, Quaternion end)
        {
            this.target = target;
            this.flag = Flag.rotation;
            this.type = MotionType.To;
            this.propertyType = PropertyType.Quaternion;
            this.end = end;
			this.wapperPropertyFlag = (int)flag;
            EaseMotion.AddMotionByObject(this);
            return this;
        }

        /// <summary>
        /// Supplies only the starting world rotation.
        /// </summary>
        public Motion rotationFrom(Transform target, Quaternion start)
        {
            this.target = target;
            this.flag = Flag.rotation;
            this.type = MotionType.From;
            this.propertyType = PropertyType.Quaternion;
            this.start = start;
			this.wapperPropertyFlag = (int)flag;
            EaseMotion.AddMotionByObject(this);
            return this;
        }

        /// <summary>
        /// Uses the same Quaternion handling as the rotation builders, but relative to the parent.
        /// </summary>
        public Motion localRotationMove(Transform target, Quaternion start, Quaternion end)
        {
            this.target = target;
            this.flag = Flag.localRotation;
            this.type = MotionType.Move;
            this.propertyType = PropertyType.Quaternion;
            this.start = start;
            this.end = end;
			// Stores 8, the integer of Flag.localRotation.
			this.wapperPropertyFlag = (int)flag;
            EaseMotion.AddMotionByObject(this);
            return this;
        }

        /// <summary>
        /// Supplies only the final local rotation.
        /// </summary>
        public Motion localRotationTo(Transform target, Quaternion end)
        {
            this.target = target;
            this.flag = Flag.localRotation;
            this.type = MotionType.To;
            this.propertyType = PropertyType.Quaternion;
            this.end = end;
			this.wapperPropertyFlag = (int)flag;
            EaseMotion.AddMotionByObject(this);
            return this;
        }

        /// <summary>
        /// Supplies only the starting local rotation.
        /// </summary>
        public Motion localRotationFrom(Transform target, Quaternion start)
        {
            this.target = target;
            this.flag = Flag.localRotation;
            this.type = MotionType.From;
            this.propertyType = PropertyType.Quaternion;
            this.start = start;
			this.wapperPropertyFlag = (int)flag;
            EaseMotion.AddMotionByObject(this);
            return this;
        }

        /// <summary>
        /// localScale is the last member, with integer 9. Its values are per-axis scale factors, so
        /// an end of (2,2,2) doubles a Transform whose scale starts at (1,1,1).
        /// </summary>
        public Motion localScaleMove(Transform target, Vector3 start, Vector3 end)
        {
            this.target = target;
            this.flag = Flag.localScale;
            this.type = MotionType.Move;
            this.propertyType = PropertyType.Vector3;
            this.start = start;
            this.end = end;
			this.wapperPropertyFlag = (int)flag;
            EaseMotion.AddMotionByObject(this);
            return this;
        }

        /// <summary>
        /// Supplies only the final scale.
        /// </summary>
        public Motion localScaleTo(Transform target, Vector3 end)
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
        public Motion localScaleFrom(Transform target, Vector3 start)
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
        /// Writes output into the Transform property that flag names. target is cast to Transform,
        /// so any other object throws InvalidCastException. Each case unboxes output to the exact
        /// struct type, Vector3 or Quaternion, and a mismatched box throws as well. A flag outside
        /// the enum matches no case, and nothing is written.
        /// </summary>
        protected override void SetOutputToTargetProperty(object target, object output)
        {
            Transform t = (Transform)target;
            switch(flag)
            {
                case Flag.position:
                    t.position = (Vector3)output;
                    break;
                case Flag.localPosition:
                    t.localPosition = (Vector3)output;
                    break;
                case Flag.eulerAngles:
                     t.eulerAngles = (Vector3)output;
                    break;
                case Flag.localEulerAngles:
                     t.localEulerAngles = (Vector3)output;
                    break;
                case Flag.right:
                     // Assigning right, and likewise up and forward, rotates the Transform so that
                     // axis faces the given direction; position stays the same.
                     t.right = (Vector3)output;
                    break;
                case Flag.up:
                     t.up = (Vector3)output;
                    break;
                case Flag.forward:
                     t.forward = (Vector3)output;
                    break;
                // Both rotation cases unbox to Quaternion, matching the PropertyType.Quaternion
                // that the rotation builders set.
                case Flag.rotation:
                     t.rotation = (Quaternion)output;
                    break;
                case Flag.localRotation:
                     t.localRotation = (Quaternion)output;
                    break;
                case Flag.localScale:
                     t.localScale = (Vector3)output;
                    break;
            }
        }

        /// <summary>
        /// Reads the current value of the property that flag names and returns it boxed as an
        /// object; for example, t.position comes back as a boxed Vector3.
        /// </summary>
        protected override object GetInputTargetProperty(object target)
        {
            Transform t = (Transform)target;
            switch (flag)
            {
                case Flag.position:
                    return t.position;
                case Flag.localPosition:
                    return t.localPosition;
                case Flag.eulerAngles:
                    // Unity reports Euler angles in the 0 to 360 range, so a rotation set from -90
                    // degrees reads back as 270. A value read here can therefore differ in sign
                    // from the one a caller passed in.
                    return t.eulerAngles;
                case Flag.localEulerAngles:
                     return t.localEulerAngles;
                case Flag.right:
                    // right, up and forward return unit direction vectors derived from the current
                    // rotation.
                    return t.right;
                case Flag.up:
                    return t.up;
                case Flag.forward:
                    return t.forward;
                case Flag.rotation:
                     return t.rotation;
                case Flag.localRotation:
                     return t.localRotation;
                case Flag.localScale:
                    return t.localScale;
            }

            // Reached only when flag holds an integer outside the declared members; the caller
            // then gets null instead of a boxed value.
            return null;
        }
    }
}
