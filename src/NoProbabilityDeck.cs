/*
 * A deck of cards 0..count-1, each with a weight. GetCard draws an active card at random in
 * proportion to its weight and can take it out of the deck; drawing from an emptied deck first puts
 * every card back. A deck of no cards draws -1.
 */
using UnityEngine;

public class NoProbabilityDeck
{
	float[] mProbabilities;
	bool[] mIsActive;
	int mActiveCards;

	public NoProbabilityDeck(int inCount, float inProbability)
	{
		mProbabilities = new float[inCount];
		mIsActive = new bool[inCount];
		for (int i = 0; i < inCount; ++i)
		{
			mProbabilities[i] = inProbability;
		}
		Refill();
	}

	public int activeCards
	{
		get { return mActiveCards; }
	}

	public int GetCard(bool inIsRemoved)
	{
		if (mIsActive.Length == 0)
		{
			return -1;
		}
		if (mActiveCards == 0)
		{
			Refill();
		}

		float total = 0f;
		for (int i = 0; i < mIsActive.Length; ++i)
		{
			if (mIsActive[i])
			{
				total += mProbabilities[i];
			}
		}

		// Walk the active cards until the pick falls inside one; a pick at the very top of the
		// range (Range is inclusive for floats) ends on the last active card.
		float pick = Random.Range(0f, total);
		int card = -1;
		for (int i = 0; i < mIsActive.Length; ++i)
		{
			if (!mIsActive[i])
			{
				continue;
			}
			card = i;
			pick -= mProbabilities[i];
			if (pick < 0f)
			{
				break;
			}
		}

		if (inIsRemoved)
		{
			mIsActive[card] = false;
			mActiveCards--;
		}
		return card;
	}

	void Refill()
	{
		for (int i = 0; i < mIsActive.Length; ++i)
		{
			mIsActive[i] = true;
		}
		mActiveCards = mIsActive.Length;
	}
}
