/*
 * Chases a moving target with a damped velocity that aims ahead by the target's own speed times
 * prediction; callers pass one target position per frame and get back the smoothed position.
 */
using UnityEngine;

public class SmoothFollower {

        private Vector3 targetPosition;
        private Vector3 position;
        private Vector3 velocity;
        private float smoothingTime;
        private float prediction;

		public SmoothFollower(float smoothingTime) {
			this.targetPosition = Vector3.zero;
			this.position = Vector3.zero;
			this.velocity = Vector3.zero;
			this.smoothingTime = smoothingTime;
			this.prediction = 1F;
		}

		public SmoothFollower(float smoothingTime, float prediction) {
			this.targetPosition = Vector3.zero;
			this.position = Vector3.zero;
			this.velocity = Vector3.zero;
			this.smoothingTime = smoothingTime;
			this.prediction = prediction;
		}

		public Vector3 Update(Vector3 targetPositionNew, float deltaTime) {
			// Target speed from the last two samples; the first call measures from the zero start,
			// so passing reset true first avoids a large initial jump.
			Vector3 deltaPosition = (targetPositionNew - this.targetPosition) / deltaTime;
			this.targetPosition = targetPositionNew;
			// Blend weight: deltaTime 0.01 with smoothingTime 0.1 gives 0.1, moving velocity 10%
			// toward the aim each step; capped at 1 for long frames.
			float t = Mathf.Min(1f, deltaTime / this.smoothingTime);
			this.velocity = this.velocity * (1f - t) + (this.targetPosition + deltaPosition * this.prediction - this.position) * t;
			this.position += this.velocity * deltaTime;
			return this.position;
		}

		/// <summary>
		/// Reset snaps position and target onto the new point with zero velocity.
		/// </summary>
		public Vector3 Update(Vector3 targetPositionNew, float deltaTime, bool reset) {
			if(reset) {
				this.targetPosition = targetPositionNew;
				this.position = targetPositionNew;
				this.velocity = Vector3.zero;
				return this.position;
			}
			return this.Update(targetPositionNew, deltaTime);
		}

		public Vector3 GetPosition() {
			return this.position;
		}

		public Vector3 GetVelocity() {
			return this.velocity;
		}
	}
