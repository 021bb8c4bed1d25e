/*
 * Shows a five-row ranking for a tier's race group and animates the player overtaking the row
 * above. SetForTier must run first: it fills rows 4 down to 0 from the races around the current
 * step, and records playerItemIndex and the progress bar range. AnimateForNext then plays a
 * DOTween sequence whose callbacks swap the player row with the one above (SwapPlayerInfo),
 * celebrate (BounceUp) and re-enable escape. In multiplayer outside the editor, names and avatars
 * come from stored ranking opponents and the player's leaderboard entry instead of the races'
 * opponents.
 */
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;
using System;
using Prime31;

public class RankingWindow : Window, IEscapeBackable {
	public Transform body;

	public SpriteRenderer characterPic;

	public Sprite inactiveBG, activeBG, playerBG;
	public Sprite trophyGold, trophySilver, trophyBronze;

	public Transform itemParent;
	/// <summary>
	/// Row 0 is the top of the table; SetForTier writes items[4] down to items[0], so the array
	/// needs at least five entries.
	/// </summary>
	public RankingWindowItem[] items;
	/// <summary>
	/// Index into items of the player's row; SwapPlayerInfo decrements it as the player moves up.
	/// </summary>
	int playerItemIndex;

	public ParticleSystem particles;

	public ProgressBar bar;
	float barProgressInitial, barProgressNext;

	System.Action onButtonPress;

	public GameObject gratsGroup;
	public GameObject nonGratsGroup;

	/// <summary>
	/// Cleared while AnimateForNext runs and set again by the last tween's callback, so escape
	/// cannot close the window mid-animation.
	/// </summary>
	bool escapeEnabled = true;

	/// <summary>
	/// Runs partway through the move. It swaps position text and trophy between the player row and
	/// the row above, then swaps the two array entries so items stays in top-to-bottom order. Needs
	/// playerItemIndex of at least 1.
	/// </summary>
	void SwapPlayerInfo() {
		RankingWindowItem i2 = items[playerItemIndex];
		RankingWindowItem i1 = items[playerItemIndex - 1];

		// Store values.
		string p2 = i2.positionDisplay.text;
		string p1 = i1.positionDisplay.text;
		Sprite t2 = i2.trophyDisplay.sprite;
		Sprite t1 = i1.trophyDisplay.sprite;

		// Swap from 1 to 2.
		i2.positionDisplay.text = p1;
		i2.trophyDisplay.sprite = t1;

		// Swap from 2 to 1
		i1.positionDisplay.text = p2;
		i1.trophyDisplay.sprite = t2;

		// i1 is the displaced opponent, now below the player, so it takes the background used for
		// rows under the player.
		i1.underlay.sprite = inactiveBG;

		// Set
		items[playerItemIndex - 1] = i2;
		items[playerItemIndex] = i1;

		// Index is now 1 lower.
		playerItemIndex --;
	}

	/// <summary>
	/// Called once the player holds the higher slot. It regrows the trophy that shrank to zero
	/// during the move and sweeps the underlay shader's _Progress from 1 to 0. Particles fire only
	/// when the new position has a trophy, meaning positions 1 to 3.
	/// </summary>
	void BounceUp() {
		items[playerItemIndex].trophyDisplay.transform
			.DOScale(1.134f * Vector3.one, 0.5f);
		Material mat = items[playerItemIndex].underlay.material;
		DOTween.To(x => { mat.SetFloat("_Progress", x); }, 1f, 0f, 0.6f);

		if (items[playerItemIndex].trophyDisplay.sprite != null) {
			particles.transform.SetPositionXY(items[playerItemIndex].trophyDisplay.transform.position);
			particles.Play();
		}

		MenuAudio.instance.PlayGratification();
	}

	public void SetForTier(int tier, bool offsetForAnim = true) {
		InfluenceRaceGroup irg = RaceManager.Instance.GetTierData(tier).influenceRaceGroup;

		characterPic.sprite = MenuSprites.Instance.GetMapSprite(irg.MapPicId);

		/* Base 1st place ranking on this position. */
		int stepIndex = irg.CurrentStep;

		// If not offsetting for anim push this up one in the calc.
		if (!offsetForAnim) {
			stepIndex ++;
		}

		// 6 Possible offsets.
		int offset = 0;
		// Exactly five rows are filled: 1 + offset below the player, the player, then 3 - offset
		// above. The offset moves the player toward the top near the group's end; any unmatched
		// step keeps 0.
		if (stepIndex < 2) {
			offset = -1;
		} else if (stepIndex == irg.MaxStep - 2) {
			offset = 0;
		} else if (stepIndex == irg.MaxStep - 1) {
			offset = 1;
		} else if (stepIndex == irg.MaxStep) {
			// At stepIndex == MaxStep, firstPlaceValue is 1 and the player lands in row 1 as 2nd,
			// ready to animate into 1st.
			offset = 2;
		} else if (stepIndex == irg.MaxStep + 1) {
			// With offsetForAnim false at the last step, the player fills row 0 as 1st and no row
			// is left above it.
			offset = 3;
		}

		// Worked example with MaxStep 10 and stepIndex 5: offset 0, firstPlaceValue 4, index 4,
		// posIndex 3, posIndex2 6. Race 3 goes to row 4 (8th), the player to row 3 (7th), and
		// races 4 to 6 to rows 2 to 0 (6th to 4th).
		int remainder = irg.MaxStep - stepIndex;
		int firstPlaceValue = remainder - 1 + offset;

		int index = stepIndex - 1;

		// 2 above.
		int posIndex = index - 1 - offset;
		int posIndex2 = index + 2 - offset;

		int itemIndex = 4;

		// Beneath two.
		for (int i = posIndex; i < index; i ++) {
			Opponent o = irg.races[i].GetOpponent();
			if (MultiplayerController.CanUseMultiplayer() && !Application.isEditor) {
				// The stored opponent supplies the name and avatar URL, but the car name still
				// comes from the race's own opponent.
				Opponent backupOpp = MultiplayerPlayerData.rankingOpponents[tier, i];
				if (backupOpp != null) {
					items[itemIndex].Set(firstPlaceValue + itemIndex, backupOpp.Name.ShortenTo(15), CarManager.Instance.GetCar(o.carParams.id).displayName, GetTrophy(firstPlaceValue + itemIndex), inactiveBG, backupOpp.multiplayerAvatarUrl);
				} else {
					items[itemIndex].Set(firstPlaceValue + itemIndex, o.Name.ShortenTo(15), CarManager.Instance.GetCar(o.carParams.id).displayName, GetTrophy(firstPlaceValue + itemIndex), inactiveBG, null);
				}
			} else {
				items[itemIndex].Set(firstPlaceValue + itemIndex, o.Name.ShortenTo(15), CarManager.Instance.GetCar(o.carParams.id).displayName, GetTrophy(firstPlaceValue + itemIndex), inactiveBG, null);
			}
			itemIndex --;
		}

		// Player
		if (MultiplayerController.CanUseMultiplayer() && !Application.isEditor) {

			// isPlayer true makes the item use the cached player avatar instead of loading the
			// URL; without a leaderboard entry the local PlayerData.Name is shown.
			Opponent mpP = MultiplayerPlayerData.OpponentCurrentPlayerFromScorePosition(MultiplayerController.GetLeaderboardIdForTier(tier, false));
			if (mpP != null) {
				items[itemIndex].Set(firstPlaceValue + itemIndex, mpP.Name.ShortenTo(15), CarManager.Instance.CurrentPlayerCarData.displayName, GetTrophy(firstPlaceValue + itemIndex), playerBG, mpP.multiplayerAvatarUrl, true);
			} else {
				items[itemIndex].Set(firstPlaceValue + itemIndex, PlayerData.Name.ShortenTo(15), CarManager.Instance.CurrentPlayerCarData.displayName, GetTrophy(firstPlaceValue + itemIndex), playerBG, null);
			}
		} else {
			items[itemIndex].Set(firstPlaceValue + itemIndex, PlayerData.Name.ShortenTo(15), CarManager.Instance.CurrentPlayerCarData.displayName, GetTrophy(firstPlaceValue + itemIndex), playerBG, null);
		}
		playerItemIndex = itemIndex;
		itemIndex --;

		// Above two.
		for (int i = index; i <= posIndex2; i ++) {
			Opponent o = irg.races[i].GetOpponent();
			if (MultiplayerController.CanUseMultiplayer() && !Application.isEditor) {
				Opponent backupOpp = MultiplayerPlayerData.rankingOpponents[tier, i];
				if (backupOpp != null) {
					items[itemIndex].Set(firstPlaceValue + itemIndex, backupOpp.Name.ShortenTo(15), CarManager.Instance.GetCar(o.carParams.id).displayName, GetTrophy(firstPlaceValue + itemIndex), activeBG, backupOpp.multiplayerAvatarUrl);
				} else {
					items[itemIndex].Set(firstPlaceValue + itemIndex, o.Name.ShortenTo(15), CarManager.Instance.GetCar(o.carParams.id).displayName, GetTrophy(firstPlaceValue + itemIndex), activeBG, null);
				}
			} else {
				items[itemIndex].Set(firstPlaceValue + itemIndex, o.Name.ShortenTo(15), CarManager.Instance.GetCar(o.carParams.id).displayName, GetTrophy(firstPlaceValue + itemIndex), activeBG, null);
			}
			itemIndex --;
		}


		// Bar starts at the finished step's share and AnimateForNext tweens it one step on, e.g.
		// 4/10 to 5/10 for stepIndex 5 of 10.
		barProgressInitial = ((float) (stepIndex - 1) / irg.MaxStep);
		barProgressNext = ((float) (stepIndex) / irg.MaxStep);
		bar.Init();
		bar.Set(barProgressInitial);

		// Without multiplayer the non-congratulation group shows until AnimateForNext swaps in the
		// congratulation group; with multiplayer both stay hidden.
		if (!MultiplayerController.CanUseMultiplayer()) {
			gratsGroup.SetActive(false);
			nonGratsGroup.SetActive(true);
		} else {
			gratsGroup.SetActive(false);
			nonGratsGroup.SetActive(false);
		}
	}

	/// <summary>
	/// Needs a row above the player, so SetForTier must not have put the player in row 0, as
	/// happens when stepIndex is MaxStep + 1.
	/// </summary>
	public void AnimateForNext() {
		escapeEnabled = false;

		Transform player = items[playerItemIndex].transform;
		// pPos is read before the Z change, so the opponent later moves to the player's original
		// Y.
		Vector3 pPos = player.localPosition;
		player.SetLocalPositionZ(-3f);

		// The body slides in from 720 units up and the player grows to 1.2. Player and opponent
		// then trade Y over 0.25s while the bar fills and the trophy shrinks in the first half,
		// that shrink's completion calling SwapPlayerInfo. The player then shrinks back and the
		// item box squashes, calling BounceUp.
		Transform o1 = items[playerItemIndex-1].transform;
		Vector3 o1Pos = o1.localPosition;

		// Sequence!
		Sequence seq = DOTween.Sequence();

		// New item spills in with bounce.
		seq.Append(
			body
				.DOLocalMoveY(720f, 0.3f)
				.From()
				.SetRelative()
			);

		// Player zooms down.
		seq.Append(
			player
				.DOScale(1.2f * Vector3.one, 0.3f)
			);

		// Position change.
		seq.Append(
			player
				.DOLocalMoveY(o1Pos.y, 0.25f)
				.SetEase(Ease.Linear)
			);

		// Trophy shrink.
		seq.Join(
			items[playerItemIndex].trophyDisplay.transform
				.DOScale(Vector3.zero, 0.125f)
				.OnComplete(SwapPlayerInfo)
			);

		// Position change for opp.
		seq.Join(
			o1
				.DOLocalMoveY(pPos.y, 0.25f)
				.SetEase(Ease.Linear)
			);

		// Bar change.
		seq.Join(
			DOTween.To(x => { bar.Set(x); }, barProgressInitial, barProgressNext, 0.25f)
			);

		// Scale down.
		seq.Append(
			player
				.DOScale(Vector3.one, 0.25f)
				.SetEase(Ease.OutQuint)
			);

		// Items box bounces.
		seq.Append(
			itemParent
				.DOScale(0.96f * Vector3.one, 0.15f)
				.SetEase(Ease.InOutQuad)
				.OnComplete(BounceUp)
			);

		// Last step: the box springs back and its completion re-enables escape.
		seq.Append(
			itemParent
				.DOScale(Vector3.one, 0.15f)
				.SetEase(Ease.OutBounce)
				.OnComplete(EnableEscape)
			);



		// Plays as the sequence starts, not after it.
		MenuAudio.instance.PlaySwish();

		if (!MultiplayerController.CanUseMultiplayer()) {
			//award optins
			gratsGroup.SetActive(true);
			nonGratsGroup.SetActive(false);
		}
	}


	/// <summary>
	/// Only positions 1 to 3 get a trophy; null anywhere else also stops BounceUp's particles.
	/// </summary>
	public Sprite GetTrophy(int position) {
		switch (position) {
		case 1: return trophyGold;
		case 2: return trophySilver;
		case 3: return trophyBronze;
		}

		return null;
	}


	public void SetButtonAction(System.Action onButtonPress) {
		this.onButtonPress = onButtonPress;
	}

	/// <summary>
	/// A callback set through SetButtonAction runs before the window hides; with none set, it just
	/// hides.
	/// </summary>
	void ButtonAction() {
		if (onButtonPress != null) {
			onButtonPress();
		}

		Hide();
	}

	void EnableEscape() {
		escapeEnabled = true;
	}

	/// <summary>
	/// Registering on Show and deregistering on Hide keeps this window in EscapeButtonHandler only
	/// while shown.
	/// </summary>
	public override void Show() {
		base.Show();
		EscapeButtonHandler.Register(this);
	}

	public override void Hide() {
		base.Hide();
		EscapeButtonHandler.Deregister(this);
	}

	/// <summary>
	/// Ignored while escapeEnabled is false during AnimateForNext.
	/// </summary>
	public void EscapeButtonAction() {
		if (escapeEnabled) {
			Hide();
		}
	}
}
