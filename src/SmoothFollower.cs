/*
 * Smooths a moving target position over time. Each Update estimates the target's velocity from the
 * previous sample, steers its own velocity toward a point predicted ahead by that velocity, and
 * integrates. Call Update once per frame with that frame's delta time; the reset overload snaps
 * straight to the target.
 */
using UnityEngine;

public class SmoothFollower {

	Vector3 targetPosition;
	Vector3 position;
	Vector3 velocity;
	float smoothingTime;
	float prediction;
	
	public SmoothFollower (float smoothingTime) {
		targetPosition = Vector3.zero;
		position = Vector3.zero;
		velocity = Vector3.zero;
		this.smoothingTime = smoothingTime;
		this.prediction = 1;
	}
	
	public SmoothFollower (float smoothingTime, float prediction) {
		targetPosition = Vector3.zero;
		position = Vector3.zero;
		velocity = Vector3.zero;
		this.smoothingTime = smoothingTime;
		this.prediction = prediction;
	}
	
	public Vector3 Update (Vector3 targetPositionNew, float deltaTime) {
		Vector3 targetVelocity = (targetPositionNew - targetPosition)/deltaTime;
		targetPosition = targetPositionNew;
		// Example: deltaTime 0.02 and smoothingTime 0.1 give 0.2, so velocity moves a fifth of the
		// way toward the aim; a smoothingTime at or below deltaTime gives a full blend.
		float dampingMultiplier = Mathf.Min (1, deltaTime / smoothingTime);
		velocity = velocity * (1-dampingMultiplier) + (targetPosition + targetVelocity * prediction - position) * dampingMultiplier;
		position += velocity * deltaTime;
		return position;
	}
	
	public Vector3 Update (Vector3 targetPositionNew, float deltaTime, bool reset) {
		if (reset) {
			targetPosition = targetPositionNew;
			position = targetPositionNew;
			velocity = Vector3.zero;
			return position;
		} else {
			return Update (targetPositionNew,deltaTime);
		}
	}
	
	public Vector3 GetPosition () {
		return position;
	}
	public Vector3 GetVelocity () {
		return velocity;
	}
}
