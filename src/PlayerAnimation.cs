/*
 * Turns a movement vector into one of nine directions, maps that direction to a character state
 * and cross-fades the matching animation clip. DetermineCurrentMoveDirection is the entry point:
 * it sets moveDirection, then calls DetermineCurrentState and ProcessCurrentState in that order,
 * so the clip follows the state just computed. Dead, Jumping, Falling and Landing are not
 * overwritten by the direction mapping. Jump sets Jumping directly when PlayerControl reports
 * grounded and alive.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class PlayerAnimation : MonoBehaviour
{
	public Direction moveDirection;

	public CharacterStates state;

	private CharacterStates lastState;

	private Animation _animation;

	private PlayerControl playerControl;

	public PlayerAnimation()
	{
	}

	public virtual void Awake()
	{
		_animation = (Animation)GetComponent(typeof(Animation));
		playerControl = (PlayerControl)GetComponent(typeof(PlayerControl));
	}

	public virtual void DetermineCurrentMoveDirection(Vector3 dir)
	{
		bool isMovingForward = false;
		bool isMovingBackwards = false;
		bool isMovingLeft = false;
		bool isMovingRight = false;
		// Only strictly positive or negative components count; a component of exactly 0 sets
		// neither flag, so (0, 0, 0) ends as Stationary.
		if (!(dir.z <= 0f))
		{
			isMovingForward = true;
		}
		if (!(dir.z >= 0f))
		{
			isMovingBackwards = true;
		}
		if (!(dir.x <= 0f))
		{
			isMovingRight = true;
		}
		if (!(dir.x >= 0f))
		{
			isMovingLeft = true;
		}
		// Forward or backward decides first, and diagonals add the side; (-0.5, 0, 1) gives
		// LeftForward, while (1, 0, 0) gives Right.
		if (isMovingForward)
		{
			if (isMovingLeft)
			{
				moveDirection = Direction.LeftForward;
			}
			else if (isMovingRight)
			{
				moveDirection = Direction.RightForward;
			}
			else
			{
				moveDirection = Direction.Forward;
			}
		}
		else if (isMovingBackwards)
		{
			if (isMovingLeft)
			{
				moveDirection = Direction.LeftBackward;
			}
			else if (isMovingRight)
			{
				moveDirection = Direction.RightBackward;
			}
			else
			{
				moveDirection = Direction.Backward;
			}
		}
		else if (isMovingLeft)
		{
			moveDirection = Direction.Left;
		}
		else if (isMovingRight)
		{
			moveDirection = Direction.Right;
		}
		else
		{
			moveDirection = Direction.Stationary;
		}
		// The state is updated before it is processed, or the clip would lag the direction by one
		// call.
		DetermineCurrentState();
		ProcessCurrentState();
	}

	public virtual void DetermineCurrentState()
	{
		// A dead character keeps its state whatever the direction.
		if (state != CharacterStates.Dead)
		{
			// When not grounded and not already in an air state, Fall is called; its body is empty
			// here, so the state is not changed by it.
			if (!playerControl.grounded && state != CharacterStates.Falling && state != CharacterStates.Jumping && state != CharacterStates.Landing)
			{
				Fall();
			}
			// In an air state the direction mapping is skipped, and no method in this class moves
			// state out of Jumping, Falling or Landing; state is a public field.
			if (state != CharacterStates.Falling && state != CharacterStates.Jumping && state != CharacterStates.Landing)
			{
				switch (moveDirection)
				{
				case Direction.Stationary:
					state = CharacterStates.Idle;
					break;
				case Direction.Forward:
					state = CharacterStates.Running;
					break;
				case Direction.Backward:
					state = CharacterStates.WalkBackwards;
					break;
				case Direction.Left:
					state = CharacterStates.StrafingLeft;
					break;
				case Direction.Right:
					state = CharacterStates.StrafingRight;
					break;
				case Direction.LeftForward:
					state = CharacterStates.ForwardLeftTurn;
					break;
				case Direction.RightForward:
					state = CharacterStates.ForwardRightTurn;
					break;
				case Direction.LeftBackward:
					state = CharacterStates.BackLeftTurn;
					break;
				case Direction.RightBackward:
					state = CharacterStates.BackRightTurn;
					break;
				}
			}
		}
	}

	public virtual void ProcessCurrentState()
	{
		switch (state)
		{
		case CharacterStates.Idle:
			Idle();
			break;
		case CharacterStates.Running:
			Running();
			break;
		case CharacterStates.WalkBackwards:
			WalkBackwards();
			break;
		case CharacterStates.StrafingLeft:
			StrafingLeft();
			break;
		case CharacterStates.StrafingRight:
			StrafingRight();
			break;
		case CharacterStates.ForwardRightTurn:
			ForwardRightTurn();
			break;
		case CharacterStates.ForwardLeftTurn:
			ForwardLeftTurn();
			break;
		case CharacterStates.BackRightTurn:
			BackRightTurn();
			break;
		case CharacterStates.BackLeftTurn:
			BackLeftTurn();
			break;
		case CharacterStates.Jumping:
			Jumping();
			break;
		case CharacterStates.Falling:
			Falling();
			break;
		case CharacterStates.Landing:
			Landing();
			break;
		// Dead and ActionLocked play nothing new, so the last cross-faded clip keeps playing;
		// Jumping, Falling and Landing call empty methods.
		case CharacterStates.Dead:
		case CharacterStates.ActionLocked:
			break;
		}
	}

	public virtual void Idle()
	{
		_animation.CrossFade("Standing");
	}

	public virtual void Running()
	{
		_animation.CrossFade("JogForward");
	}

	public virtual void WalkBackwards()
	{
		_animation.CrossFade("RunBack");
	}

	public virtual void StrafingLeft()
	{
		_animation.CrossFade("StrafeLeft");
	}

	public virtual void StrafingRight()
	{
		_animation.CrossFade("StrafeRight");
	}

	public virtual void ForwardRightTurn()
	{
		_animation.CrossFade("JogForwardRightTurn");
	}

	public virtual void ForwardLeftTurn()
	{
		_animation.CrossFade("JogForwardLeftTurn");
	}

	public virtual void BackRightTurn()
	{
		_animation.CrossFade("RunBackRightTurn");
	}

	public virtual void BackLeftTurn()
	{
		_animation.CrossFade("RunBackLeftTurn");
	}

	public virtual void Jumping()
	{
	}

	public virtual void Falling()
	{
	}

	public virtual void Landing()
	{
	}

	public virtual void Jump()
	{
		// A jump starts only from the ground, while alive and not already jumping; the earlier
		// state is kept in lastState before the jump-start clip plays.
		if (playerControl.grounded && !playerControl.health.dead && state != CharacterStates.Jumping)
		{
			lastState = state;
			state = CharacterStates.Jumping;
			_animation.CrossFade("JumpUpStart");
		}
	}

	public virtual void Fall()
	{
	}

	public virtual void Main()
	{
	}
}
