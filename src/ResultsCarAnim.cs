/*
 * Stages the results-screen car scene. Play reads the current race, spawns the player and opponent
 * car models into their boxes, and picks a random win or loss variant whose box clips it plays. It
 * then jumps those clips to their last frame, and after 3.5 seconds moves the opponent box down
 * and hides it. Forfeited, tutorial or missing races hide the whole object instead. Clear destroys
 * the spawned models.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;


public class ResultsCarAnim : MonoBehaviour
{
	
	public Camera cam;
	public GameObject playerBox;
	public GameObject opponentBox;
	public ResultsCarsVariant[] playerWonVariants;
	public ResultsCarsVariant[] opponentWonVariants;

	/// <summary>
	/// These models are owned here and destroyed by Clear.
	/// </summary>
	private CarModel playerCarModel;
	private CarModel opponentCarModel;

	private Race currentRace;

	public ImprovedAudioSource brakingSound;
	
	/// <summary>
	/// Filled by Play and read by ForceFinish; entries are never removed, so each Play call adds
	/// two more.
	/// </summary>
	private List<Animation> currentAnims = new List<Animation>();
	
	private void SpawnCars()
	{
		if (currentRace.RaceVariant == RaceVariant.Daily) {

			// Daily races use the model override from the race data, cast to DailyRaceData, with
			// default Setup and an "m" biker, and no plate, decal colour or part group.
			playerCarModel = CarModel.Spawn((currentRace.raceData as DailyRaceData).carModelOverride);
			if (playerCarModel) {
				playerCarModel.Setup();
				playerCarModel.transform.parent = playerBox.transform;
				playerCarModel.transform.ResetLocal();
				playerCarModel.EnableDriver();
				playerCarModel.SpawnBiker("m");
				playerCarModel.ChangeIdleAnim();
			}
		}
		else {
			CarParams playerCarParams = currentRace.playerCarParams;
			// Other races rebuild the player's car from its stored params: colour, decal, a plate
			// for the race tier, decal colour and, when the car has part groups, the chosen group.
			CarData playerCarData = CarManager.Instance.GetCar(playerCarParams.id);

			playerCarModel = CarModel.Spawn(playerCarData.modelId);
			if (playerCarModel) {
				playerCarModel.Setup(playerCarParams.GetColor(), playerCarParams.decalId, false);
				playerCarModel.SetPlate(currentRace.raceData.Tier);
				playerCarModel.SetDecalColor(CarManager.Instance.GetDecalColor(playerCarParams.decalColorId));
				playerCarModel.transform.parent = playerBox.transform;
				playerCarModel.transform.ResetLocal();
				playerCarModel.EnableDriver();
				playerCarModel.SpawnBiker("m");
				playerCarModel.ChangeIdleAnim();
				
				
				if (playerCarData.HasPartGroups()) {
					playerCarModel.SetExtraPartGroup(playerCarData.id, playerCarParams.partGroupId);
				}
			}
		}


		// The opponent car is spawned only when the race has an opponent; its colours and decal
		// come from the opponent's current preset rather than its params.
		if (currentRace.opponent != null) {
			CarParams opponentCarParams = currentRace.opponent.carParams;
			CarData opponentCarData = CarManager.Instance.GetCar(opponentCarParams.id);
			CarColorPreset colors = currentRace.opponent.currentColor;
			
			opponentCarModel = CarModel.Spawn(opponentCarData.modelId);
			if (opponentCarModel) {
				opponentCarModel.Setup(colors, currentRace.opponent.currentDecal, false);
				opponentCarModel.SetPlate(currentRace.raceData.Tier);
				opponentCarModel.SetDecalColor(CarManager.Instance.GetDecalColor(opponentCarParams.decalColorId));
				opponentCarModel.transform.parent = opponentBox.transform;
				opponentCarModel.transform.ResetLocal();
				opponentCarModel.EnableDriver();
				opponentCarModel.SpawnBiker(opponentCarParams.playerModelId);
				opponentCarModel.ChangeIdleAnim();
				
				if (opponentCarData.HasPartGroups()) {
					// An empty or null part group id falls back to the car's default group.
					opponentCarModel.SetExtraPartGroup(opponentCarData.id, string.IsNullOrEmpty(opponentCarParams.partGroupId) ? opponentCarData.GetDefaultPartGroupId() : opponentCarParams.partGroupId);
				}
			}
		}
	}

	public void Play()
	{
		currentRace = Race.current;
		
		if (currentRace != null && !currentRace.forfeited && currentRace.RaceVariant != RaceVariant.Tutorial) {
			this.SetActive(true);

			this.SpawnCars();

			bool playerWon = currentRace.HasPlayerWon();
			ResultsCarsVariant variant = null;

			if(playerWon) {
				variant = playerWonVariants.GetRandom();
			} else {
				variant = opponentWonVariants.GetRandom();
			}

			// car anim
			playerBox.animation.AddClip(variant.playerBoxAnim, "anim");
			playerBox.animation.Play("anim");
			currentAnims.Add(playerBox.animation);

			// opponent car anim
			opponentBox.animation.AddClip(variant.opponentBoxAnim, "anim");
			opponentBox.animation.Play("anim");
			currentAnims.Add(opponentBox.animation);

			// Finishing right after starting shows each box's final pose at once; ForceFinish also
			// cancels any pending Invoke calls on this component.
			this.ForceFinish();

			// The target is the box's world y minus 20, applied as a local y over one second after
			// a 3.5 second delay; the box is then deactivated.
			opponentBox.transform.DOLocalMoveY(opponentBox.transform.position.y - 20f, 1f).SetDelay(3.5f).OnComplete(delegate() {
				opponentBox.SetActive(false);
			});
		}
		else {
			this.SetActive(false);
		}
	}

	public void ForceFinish()
	{
		foreach (Animation anim in currentAnims)
		{
			// Setting normalizedTime to 1 and sampling applies the clip's last frame, and
			// disabling the component stops further playback.
			anim["anim"].normalizedTime = 1f;
			anim.Sample();
			
			anim.enabled = false;
		}
		
		this.CancelInvoke();
	}
	
	private void PlayBrakingSound()
	{
		this.brakingSound.Play();
	}
	
	public void Clear()
	{
		// Unity's object checks skip models that failed to spawn or are already destroyed.
		if (playerCarModel) {
			Destroy(playerCarModel.gameObject);
		}
		if (opponentCarModel) {
			Destroy(opponentCarModel.gameObject);
		}
	}

	public void SetActive(bool active)
	{
		this.gameObject.SetActive(active);
	}

	
	/// <summary>
	/// Serializable so the variant arrays are editable in the Inspector; Play reads only the two
	/// box clips.
	/// </summary>
	[Serializable]
	public class ResultsCarsVariant
	{
		public AnimationClip playerAnim;
		public AnimationClip opponentAnim;
		public AnimationClip playerBoxAnim;
		public AnimationClip opponentBoxAnim;
	}

}
