/*
 * Runs a coin shop that opens when a collider enters its trigger. On spawns three priced Powerup
 * objects, and Update treats any of them vanishing as a purchase, charging coins when enough are
 * held, then closes with Off. Coin totals come from GameMaster.i.numCoins and are refreshed
 * through the OnAddCoin event. The on-screen count steps toward that total each frame. Once uses
 * or lifespan run out and the shop is closed, it shrinks, fades and destroys itself.
 */
using UnityEngine;
using TMPro;

public class Store : MonoBehaviour {
	/// <summary>
	/// True between On and Off; the purchase check in Update only runs while it is set.
	/// </summary>
	private bool storeOn;
	private EffectsManager effectsManager;

	private float timer;

	public int numTimesCanUse;
	/// <summary>
	/// Raised once per On, and forced up to numTimesCanUse when lifespan expires, which makes On
	/// refuse and starts the closing sequence.
	/// </summary>
	private int numTimesUsed;

	// Variables for toggling coin UI
	private int currentCoin;
	/// <summary>
	/// The coin total the display counts toward; currentCoin is what is shown.
	/// </summary>
	private int wantedCoin;

	public float lifespan;
	private float lifeTimer;

	[Header("Slot Information")]
	public Powerup[] slot1;
	public Powerup[] slot2;
	public Powerup[] slot3;

	public int slot1Price;
	public int slot2Price;
	public int slot3Price;

	/// <summary>
	/// The prices actually charged, each capped at the coins held when the shop opened.
	/// </summary>
	private int currentSlot1Price;
	private int currentSlot2Price;
	private int currentSlot3Price;

	[Header("External GameObjects")]
	public TextMeshPro textMesh;
	public TextMeshPro[] slotTexts;
	public Transform quad;
	public TextMeshPro canUseText;
	/// <summary>
	/// Entry i belongs to slot i; an entry that becomes null or destroyed while the shop is on
	/// counts as bought.
	/// </summary>
	private Powerup[] availablePowerups = new Powerup[3];

	// Use this for initialization
	void Start () {
		effectsManager = gameObject.GetComponent<EffectsManager>();

		foreach (TextMeshPro slotText in slotTexts) {
			slotText.gameObject.SetActive(false);
		}

		canUseText.text = new string('I', Mathf.Max(numTimesCanUse - numTimesUsed - 1 , 0));

		UpdateCoinDisplay();
	}

	void OnEnable () {
		// The handler is removed in both OnDisable and OnDestroy.
		GameMaster.OnAddCoin += UpdateCoinDisplay;
		UpdateCoinDisplay();
	}
	
	void OnDisable () {
		GameMaster.OnAddCoin -= UpdateCoinDisplay;
	}
	
	void OnDestroy() {
		GameMaster.OnAddCoin -= UpdateCoinDisplay;
	}
	
	// Update is called once per frame
	void Update () {
		if (storeOn) {
			for (int i = 0; i < availablePowerups.Length; i++) {
				if (!availablePowerups[i]) {
					UpdateCoinDisplay();

					int currentPrice = 0;
					switch (i) {
						case 0: // Slot 1
							currentPrice = currentSlot1Price;
							break;
						case 1: // Slot 2
							currentPrice = currentSlot2Price;
							break;
						case 2: // Slot 3
							currentPrice = currentSlot3Price;
							break;
					}

					// If coins fall short, nothing is charged: the text turns red and grows to
					// double size, and it eases back at the end of Update.
					if (wantedCoin >= currentPrice) {
						GameMaster.i.AddCoin(-currentPrice);
					} else {
						textMesh.color = Color.red;
						textMesh.transform.localScale = new Vector3(2f, 2f, 2f);

						if (effectsManager) effectsManager.PlayEvent(EffectsManager.FXEvent.Death);
					}

					// Closing removes the other slots, so at most one purchase happens per
					// opening.
					Off();
				}
			}
		} else {
			effectsManager.PlayEvent(EffectsManager.FXEvent.Warning1);
		}

		if (numTimesUsed >= numTimesCanUse && !storeOn) {
			timer += Time.deltaTime;
			effectsManager.StopEvent(EffectsManager.FXEvent.Warning1);

			if (quad) {
				// At timer 0 the scale is easeOutBack(1) = 1, and it reaches 0 once 1 - 1.5 *
				// timer clamps to 0, at about 0.67 seconds.
				float scale = Tweaser.easeOutBack(1f-(timer*1.5f));
				quad.localScale = new Vector3(scale, scale, scale);
			}

			if (timer > 1f) {
				Color32 color = textMesh.color;
				color.a = (byte)Mathf.Lerp(color.a, 0f, Time.deltaTime);
				textMesh.color = color;
			}

			if (timer >= 2f) {
				Destroy(gameObject);
			}
		}

		if (currentCoin != wantedCoin) {
			int diff = wantedCoin - currentCoin;

			if (diff > 0) {
				// Moves a tenth of the gap per frame, at least 1, without overshooting; from 0
				// toward 50 the count goes 5, then 9.
				currentCoin += Mathf.Max((int)(diff*0.1f), 1);
				currentCoin = Mathf.Min(currentCoin, wantedCoin);
			} else {
				currentCoin -= Mathf.Max((int)(diff*-0.1f), 1);
				currentCoin = Mathf.Max(currentCoin, wantedCoin);
			}

			textMesh.text = currentCoin.ToString();
		}

		lifeTimer += Time.deltaTime;
		// The timer keeps running while the shop is open, but the close sequence waits for storeOn
		// to be false.
		if (lifeTimer >= lifespan) {
			numTimesUsed = numTimesCanUse;
		}

		Vector3 scaleVector = textMesh.transform.localScale;
		if (scaleVector.x > 1.001f) {
			textMesh.transform.localScale = Vector3.Lerp(scaleVector, Vector3.one, Time.deltaTime*2f);
		}
	}

	void OnTriggerEnter (Collider other) {
		On();
	}

	void OnTriggerExit (Collider other) {
		if (storeOn && effectsManager) effectsManager.PlayEvent(EffectsManager.FXEvent.Death);
		Off();
	}

	public void On () {
		// Returns early, changing nothing, while the shop is already open or no uses remain.
		if (storeOn || numTimesUsed >= numTimesCanUse) return;

		numTimesUsed++;
		UpdateCoinDisplay();

		canUseText.text = new string('I', Mathf.Max(numTimesCanUse - numTimesUsed - 1 , 0));

		textMesh.text = GameMaster.i.numCoins.ToString();

		storeOn = true;
		effectsManager.StopEvent(EffectsManager.FXEvent.Warning1);

		TouchController.i.ReleaseDirection();


		Powerup go = slot1[Random.Range(0, slot1.Length)];
		// Slot 1 always draws from its own pool; for example, a price of 10 with 6 coins held
		// becomes 6.
		currentSlot1Price = Mathf.Min(slot1Price, wantedCoin);
		availablePowerups[0] = Instantiate(go, transform.TransformPoint(new Vector3(0.5f, 0.5f, -0.5f)), Quaternion.identity) as Powerup;
		availablePowerups[0].spawnInPlace = true;
		availablePowerups[0].price = currentSlot1Price;
		

		// With too few coins for the slot 2 price, this slot falls back to the slot 1 pool and
		// price; slot 3 does the same.
		if (wantedCoin >= slot2Price) {
			go = slot2[Random.Range(0, slot2.Length)];
			currentSlot2Price = Mathf.Min(slot2Price, wantedCoin);
		} else {
			go = slot1[Random.Range(0, slot1.Length)];
			currentSlot2Price = Mathf.Min(slot1Price, wantedCoin);
		}
		availablePowerups[1] = Instantiate(go, transform.TransformPoint(new Vector3(-0.5f, 0.5f, 0.5f)), Quaternion.identity) as Powerup;
		availablePowerups[1].spawnInPlace = true;
		availablePowerups[1].price = currentSlot2Price;



		if (wantedCoin >= slot3Price) {
			go = slot3[Random.Range(0, slot3.Length)];
			currentSlot3Price = Mathf.Min(slot3Price, wantedCoin);
		} else {
			go = slot1[Random.Range(0, slot1.Length)];
			currentSlot3Price = Mathf.Min(slot1Price, wantedCoin);
		}
		availablePowerups[2] = Instantiate(go, transform.TransformPoint(new Vector3(0.5f, 0.5f, 1.5f)), Quaternion.identity) as Powerup;
		availablePowerups[2].spawnInPlace = true;
		availablePowerups[2].price = currentSlot3Price;

		slotTexts[0].text = availablePowerups[0].price.ToString();
		slotTexts[1].text = availablePowerups[1].price.ToString();
		slotTexts[2].text = availablePowerups[2].price.ToString();

		foreach (TextMeshPro slotText in slotTexts) {
			slotText.gameObject.SetActive(true);
		}

		timer = 0f;
	}

	public void Off () {
		// The guard lets Update and OnTriggerExit both call Off without repeating its effects.
		if (!storeOn) return; // Escape!
		UpdateCoinDisplay();

		foreach (Powerup powerup in availablePowerups) {
			// Skips destroyed entries, including the one just bought.
			if (powerup) powerup.Kill(false);
		}

		foreach (TextMeshPro slotText in slotTexts) {
			slotText.gameObject.SetActive(false);
		}

		storeOn = false;
		effectsManager.PlayEvent(EffectsManager.FXEvent.Warning1);

		Debug.Log("Store Off!");

		timer = 0f;
	}

	private void UpdateCoinDisplay () {
		// The only place wantedCoin is set.
		wantedCoin = GameMaster.i.numCoins;
	}
}
