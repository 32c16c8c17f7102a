/*
 * Feeds obstacle patterns to the treadmill one row at a time. Awake loads every prefab under
 * Resources/Patterns, expands each standard one into four variants and picks easy and medium
 * subsets. Each time an attach point loops, OnAttachPointLooped spawns that row's pooled actors
 * onto it and Step advances. At the end of a pattern, NextPattern alternates between the clear
 * pattern and a drawn one, raises the speed and fires push and direction events. The Game's start
 * event triggers the first NextPattern.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TreadmillPatternRunner : MonoBehaviour
{
	/// <summary>
	/// Speed is clamped to this range. With kSpeedStep at 0.005, it takes 100 drawn patterns to
	/// climb from 6.0 to 6.5, the same as kSpeedLevels.
	/// </summary>
	const float kMinSpeed = 6.0f;
	const float kMaxSpeed = 6.5f;
	
	const int kSpeedLevels = 100;
	const float kSpeedStep = 0.005f;
	
	/// <summary>
	/// Magnitude given to a push volume's speed; the push direction sets the sign.
	/// </summary>
	const float kMinPushSpeed = 5.0f;

	/// <summary>
	/// Number of draws into the easy and medium lists, which are played before the full list.
	/// </summary>
	const int kEasyCount = 5;
	const int kMedCount = 5;
	
	int mRowIndex = 0;
	
	NoPool mActorPool;
	
	NoProbabilityDeck mDeck;
	NoProbabilityDeck mDeckEasy;
	NoProbabilityDeck mDeckMedium;
	NoProbabilityDeck mDebugDeck;
	
	Treadmill mTreadmill;
	TreadmillPattern mCurrentPattern;
	TreadmillPattern mClearPattern;
	List<TreadmillPattern> mPatterns;
	List<TreadmillPattern> mPatternsDebug;
	List<TreadmillPattern> mPatternsEasy;
	List<TreadmillPattern> mPatternsMedium;
	
	TreadmillPushVolume mLeftPush;
	TreadmillPushVolume mRightPush;
	
	/// <summary>
	/// The first NextPattern selects the clear pattern, which does not raise speed, so 6.0 is the
	/// first speed fired.
	/// </summary>
	float mSpeed = kMinSpeed;
	
	void Awake()
	{
		mTreadmill = GetComponent<Treadmill>();
		
		mPatterns = new List<TreadmillPattern>();
		mPatternsEasy = new List<TreadmillPattern>();
		mPatternsMedium = new List<TreadmillPattern>();
		
		UnityEngine.Object[] aPatterns = Resources.LoadAll("Patterns");
		GameObject aGo;
		
		
		GameObject aContainer = new GameObject("Patterns");
		
		List<TreadmillPattern> aT1Patterns = new List<TreadmillPattern>();
		List<TreadmillPattern> aT2Patterns = new List<TreadmillPattern>();
		
		for (int i = 0; i < aPatterns.Length; ++i)
		{
			aGo = (GameObject.Instantiate(aPatterns[i]) as GameObject);
			aGo.transform.parent = aContainer.transform;
			TreadmillPattern aPattern = aGo.GetComponent<TreadmillPattern>();
			
			switch (aPattern.mType)
			{
			case TreadmillPattern.Type.kStandard:

				// Each standard pattern yields four variants in this order: original, mirror,
				// backward, and backward-mirror.
				mPatterns.Add(aPattern);
				mPatterns.Add(CreateMirrorPattern(aContainer, aPattern));
				
				bool isT1 = false;
				
				// Only patterns whose two sides are both forward feed the candidate lists.
				// Example: for such a pattern P, the easy candidates gain P and its mirror, and
				// the medium candidates gain P and its backward copy.
				if (aPattern.mLeftDir == TreadmillPattern.Dir.kForward && aPattern.mRightDir == TreadmillPattern.Dir.kForward)
				{
					aT1Patterns.Add(aPattern);
					// At this point the last element of mPatterns is the mirror just added.
					aT1Patterns.Add(mPatterns[mPatterns.Count - 1]);
					
					isT1 = true;
				}
				
				mPatterns.Add(CreateBackwardPattern(aContainer, aPattern));
				
				if (isT1)
				{
					aT2Patterns.Add(aPattern);
					// Here the last element is the backward copy.
					aT2Patterns.Add(mPatterns[mPatterns.Count - 1]);
				}
				
				// Mirrors the backward copy to produce the fourth variant.
				mPatterns.Add(CreateMirrorPattern(aContainer, mPatterns[mPatterns.Count - 1]));
				
				break;
				
			case TreadmillPattern.Type.kClear:
				mClearPattern = aPattern;
				break;
				
			case TreadmillPattern.Type.kDebug:
				
				// While this list exists, NextPattern draws only from it. It is rebuilt for each
				// debug prefab, so the last one loaded is used.
				mPatternsDebug = new List<TreadmillPattern>();
		
				mPatternsDebug.Add(aPattern);
				mPatternsDebug.Add(CreateMirrorPattern(aContainer, aPattern));
				mPatternsDebug.Add(CreateBackwardPattern(aContainer, mPatternsDebug[0]));
				mPatternsDebug.Add(CreateMirrorPattern(aContainer, mPatternsDebug[2]));
			
				// Four cards, one for each debug variant.
				mDebugDeck = new NoProbabilityDeck(4, 1.0f);
				
				break;
			}
		}
		
		mDeck = new NoProbabilityDeck(mPatterns.Count, 1.0f);
		mDeckMedium = new NoProbabilityDeck(mPatternsMedium.Count, 1.0f);
		
		NoProbabilityDeck aD1Deck = new NoProbabilityDeck(aT1Patterns.Count, 1.0f);
		// Draws kEasyCount entries by index from the both-forward candidates.
		for (int i = 0; i < kEasyCount; ++i)
		{
			mPatternsEasy.Add(aT1Patterns[aD1Deck.GetCard(true)]);
		}
		
		mDeckEasy = new NoProbabilityDeck(mPatternsEasy.Count, 1.0f);
		
		NoProbabilityDeck aD2Deck = new NoProbabilityDeck(aT2Patterns.Count, 1.0f);
		for (int i = 0; i < kMedCount; ++i)
		{
			mPatternsMedium.Add(aT2Patterns[aD2Deck.GetCard(true)]);
		}
		
		mDeckMedium = new NoProbabilityDeck(mPatternsMedium.Count, 1.0f);
		
		mActorPool = gameObject.AddComponent<NoPool>();
		mActorPool.Init("Actors");
		
		mLeftPush = transform.FindChild("PushVolumes/Left").GetComponent<TreadmillPushVolume>();
		mRightPush = transform.FindChild("PushVolumes/Right").GetComponent<TreadmillPushVolume>();
		
		mTreadmill.HandleAttachPointLooped += OnAttachPointLooped;
		
		Game aGame = GameObject.FindObjectOfType<Game>();
		aGame.HandleStart += OnGameStart;
	}

	/// <summary>
	/// Swaps left and right in the row actor types, directions and pushes. The new pattern is added
	/// as a component on the container, not as a new GameObject.
	/// </summary>
	TreadmillPattern CreateMirrorPattern(GameObject inGo, TreadmillPattern inPattern)
	{
		TreadmillPattern aPattern = inGo.AddComponent<TreadmillPattern>();
		aPattern.mRows = new TreadmillPattern.Row[inPattern.mRows.Length];
		
		for (int i = 0; i < inPattern.mRows.Length; ++i)
		{
			aPattern.mRows[i] = new TreadmillPattern.Row();
			aPattern.mRows[i].mLeftType = inPattern.mRows[i].mRightType;
			aPattern.mRows[i].mRightType = inPattern.mRows[i].mLeftType;
			
			aPattern.mLeftDir = inPattern.mRightDir;
			aPattern.mRightDir = inPattern.mLeftDir;
			
			aPattern.mLeftPush = inPattern.mRightPush;
			aPattern.mRightPush = inPattern.mLeftPush;
		}
		
		return aPattern;
	}
	
	/// <summary>
	/// Keeps the actor layout but flips each side's direction and push; a kNone push stays kNone.
	/// </summary>
	TreadmillPattern CreateBackwardPattern(GameObject inGo, TreadmillPattern inPattern)
	{
		TreadmillPattern aPattern = inGo.AddComponent<TreadmillPattern>();
		aPattern.mRows = new TreadmillPattern.Row[inPattern.mRows.Length];
		
		for (int i = 0; i < inPattern.mRows.Length; ++i)
		{
			aPattern.mRows[i] = new TreadmillPattern.Row();
			aPattern.mRows[i].mLeftType = inPattern.mRows[i].mLeftType;
			aPattern.mRows[i].mRightType = inPattern.mRows[i].mRightType;
			
			switch (inPattern.mLeftDir)
			{
			case TreadmillPattern.Dir.kForward:
				aPattern.mLeftDir = TreadmillPattern.Dir.kReverse;
				break;
			case TreadmillPattern.Dir.kReverse:
				aPattern.mLeftDir = TreadmillPattern.Dir.kForward;
				break;
			}
			
			switch (inPattern.mLeftPush)
			{
			case TreadmillPattern.Push.kNone:
				aPattern.mLeftPush = TreadmillPattern.Push.kNone;
				break;
			case TreadmillPattern.Push.kForward:
				aPattern.mLeftPush = TreadmillPattern.Push.kReverse;
				break;
			case TreadmillPattern.Push.kReverse:
				aPattern.mLeftPush = TreadmillPattern.Push.kForward;
				break;
			}
				
			switch (inPattern.mRightDir)
			{
			case TreadmillPattern.Dir.kForward:
				aPattern.mRightDir = TreadmillPattern.Dir.kReverse;
				break;
			case TreadmillPattern.Dir.kReverse:
				aPattern.mRightDir = TreadmillPattern.Dir.kForward;
				break;
			}
			
			switch (inPattern.mRightPush)
			{
			case TreadmillPattern.Push.kNone:
				aPattern.mRightPush = TreadmillPattern.Push.kNone;
				break;
			case TreadmillPattern.Push.kForward:
				aPattern.mRightPush = TreadmillPattern.Push.kReverse;
				break;
			case TreadmillPattern.Push.kReverse:
				aPattern.mRightPush = TreadmillPattern.Push.kForward;
				break;
			}
		}
		
		return aPattern;
	}
		
	void OnGameStart()
	{
		NextPattern();
	}
	
	/// <summary>
	/// Reads the current row for both sides. A type other than kNone takes a pooled object by its
	/// kActorTypeKeys key and attaches it with that side's direction. If the pool returns null,
	/// that side stays empty. Step then moves to the next row.
	/// </summary>
	void OnAttachPointLooped(TreadmillAttachPoint inPoint)
	{
		GameObject aActor = null;
		
		TreadmillPattern.ActorType aActorType = mCurrentPattern.mRows[mRowIndex].mLeftType;
		TreadmillPattern.Dir aDir = mCurrentPattern.mLeftDir;
		
		if (aActorType != TreadmillPattern.ActorType.kNone)
		{
			aActor = mActorPool.GetGameObject(TreadmillPattern.kActorTypeKeys[(int)aActorType], true);
			
			if (aActor != null)
			{
				inPoint.Attach(aActor, aDir, TreadmillAttachPoint.Side.kLeft);
			}
		}
		
		aActor = null;
		
		aActorType = mCurrentPattern.mRows[mRowIndex].mRightType;
		aDir = mCurrentPattern.mRightDir;
		
		if (aActorType != TreadmillPattern.ActorType.kNone)
		{	
			aActor = mActorPool.GetGameObject(TreadmillPattern.kActorTypeKeys[(int)aActorType], true);
			
			if (aActor != null)
			{
				inPoint.Attach(aActor, aDir, TreadmillAttachPoint.Side.kRight);
			}
		}
		
		Step();
	}
	
	/// <summary>
	/// The clear pattern plays between drawn patterns. If the current pattern is not the clear one,
	/// the runner switches to it; otherwise it draws a new one.
	/// </summary>
	void NextPattern()
	{
		mRowIndex = 0;
		
		// detect clear
		if (mCurrentPattern != mClearPattern)
		{
			if (mCurrentPattern != null)
			{
				// The clear pattern takes the previous pattern's directions, so the belts do not
				// reverse during the gap.
				mClearPattern.mLeftDir = mCurrentPattern.mLeftDir;
				mClearPattern.mRightDir = mCurrentPattern.mRightDir;
			}
			
			mCurrentPattern = mClearPattern;
		}
		else if (mPatternsDebug == null)
		{
			// Draw order: easy until its deck has no active cards, then medium, then the full
			// list.
			if (mDeckEasy.activeCards != 0)
			{
				mCurrentPattern = mPatternsEasy[mDeckEasy.GetCard(true)];
			}
			else if (mDeckMedium.activeCards != 0)
			{
				mCurrentPattern = mPatternsMedium[mDeckMedium.GetCard(true)];
			}
			else
			{
				mCurrentPattern = mPatterns[mDeck.GetCard(true)];
			}
		}
		else
		{
			int aIndex = mDebugDeck.GetCard(true);
			mCurrentPattern = mPatternsDebug[aIndex];
			Debug.Log("DebugPattern: " + mPatternsDebug[aIndex].name);
		}
		
		// Speed rises only for drawn patterns. Example: from 6.0, three drawn patterns give 6.015.
		if (mCurrentPattern != mClearPattern)
		{
			mSpeed = Mathf.Clamp(mSpeed + kSpeedStep, kMinSpeed, kMaxSpeed);
		}
		
		mTreadmill.FireSpeed(mSpeed);
		
		switch (mCurrentPattern.mLeftPush)
		{
		case TreadmillPattern.Push.kNone:
			mLeftPush.speed = 0.0f;
			break;
		case TreadmillPattern.Push.kForward:
			mLeftPush.speed = kMinPushSpeed;
			break;
		case TreadmillPattern.Push.kReverse:
			mLeftPush.speed = -kMinPushSpeed;
			break;
		}
		
		switch (mCurrentPattern.mRightPush)
		{
		case TreadmillPattern.Push.kNone:
			mRightPush.speed = 0.0f;
			break;
		case TreadmillPattern.Push.kForward:
			mRightPush.speed = kMinPushSpeed;
			break;
		case TreadmillPattern.Push.kReverse:
			mRightPush.speed = -kMinPushSpeed;
			break;
		}
		
		// Pushes are fired before directions. Listeners of each pair wait for both sides before
		// acting.
		mTreadmill.FireLeftPush(mCurrentPattern.mLeftPush);
		mTreadmill.FireRightPush(mCurrentPattern.mRightPush);
		mTreadmill.FireLeftDir(mCurrentPattern.mLeftDir);
		mTreadmill.FireRightDir(mCurrentPattern.mRightDir);
	}
	
	void Step()
	{
		mRowIndex++;
		
		// Reaching the row count ends the pattern, and NextPattern resets mRowIndex to 0.
		if (mRowIndex == mCurrentPattern.mRows.Length)
		{
			NextPattern();
		}
	}
}
