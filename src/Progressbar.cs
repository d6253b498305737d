/*
 * Shows one player stat on a UI slider. Awake clones the assigned stat, registers the clone with
 * the PlayerStats singleton, and applies its icon, gradient, bounds and value. It then updates
 * only on PlayerStatUpdatedEvent events whose type matches its stat. At or below a threshold, the
 * fill's CanvasGroup alpha pulses through LeanTween.
 */
using DentedPixel;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour {
   /// <summary>
   /// Keeps a second tween from starting and tells SetValue when there is a tween to cancel.
   /// </summary>
   bool _isBlinking = false;

   float _blinkingThreshold = 25;

   [Header("Player Property")]
   [SerializeField] private PlayerStatSO playerStat;

   [Header("Prefab only!")]
   [SerializeField] private Slider slider;
   [SerializeField] private Gradient gradient;
   [SerializeField] private Image fill;
   [SerializeField] private Image icon;
   CanvasGroup _alphaCanvas;

   // debug
   [SerializeField] private TextMeshProUGUI debugText;

   private void Awake() {
      if (playerStat == null) {
         // Without a stat, the bar hides itself and registers no listener.
         gameObject.SetActive(false);
      } else {
         initFromStatsData(playerStat);

         // hook up an event listener to listen to stat updates
         EventManager.AddListener<PlayerStatUpdatedEvent>(OnStatsUpdated);
      }
      // This is set after init, so the SetValue call made during init skips the blinking block.
      _alphaCanvas = fill.GetComponent<CanvasGroup>();
   }

   private void Update() {

   }

   private void OnDestroy() {
      EventManager.RemoveListener<PlayerStatUpdatedEvent>(OnStatsUpdated);
   }

   private void OnStatsUpdated(PlayerStatUpdatedEvent obj) {
      if (obj.type == playerStat.type) {
         SetValue(obj.value);
      }
   }

   private void SetBounds(float minValue, float maxValue) {
      slider.minValue = minValue;
      slider.maxValue = maxValue;
      // Keeps the current value in the new range, e.g. 150 with bounds 0 to 100 becomes 100.
      slider.value = Mathf.Clamp(slider.value, minValue, maxValue);

      if (gradient != null) {
         fill.color = gradient.Evaluate(1f);
      }
   }

   private void SetValue(float value) {
      slider.value = value;

      // set gradient color based on the value
      fill.color = gradient.Evaluate(slider.normalizedValue);

      // debug
      debugText.text = value.ToString();

      // blinkin' to death
      if (_alphaCanvas != null) {
         // With threshold 25, a value of 20 starts looping alpha between 1 and 0.5 over 0.75
         // seconds.
         if (value <= _blinkingThreshold && _isBlinking==false) {
            _isBlinking = true;
            LeanTween.value(_alphaCanvas.gameObject,1f,0.5f,0.75f).setOnUpdate((float val)=> {
               _alphaCanvas.alpha = val;
               }).setEaseInOutCirc().setLoopPingPong();
         }

         // A later value such as 30 stops the tween and restores full opacity.
         if (value > _blinkingThreshold && _isBlinking) {
            _isBlinking = false;
            LeanTween.cancel(_alphaCanvas.gameObject);
            _alphaCanvas.alpha = 1;
         }
      }

   }


private void initFromStatsData(PlayerStatSO stat) {
   // clone the stat
   PlayerStatSO instantiatedStat = Instantiate(stat);

   Singleton<PlayerStats>.Instance.initStat(instantiatedStat);

   if (instantiatedStat.icon!=null) {
      icon.sprite = instantiatedStat.icon;
   }

   // The prefab's gradient is replaced only when one is set.
   if (gradient != null) {
      gradient = instantiatedStat.fillGradient;
   }

   if (instantiatedStat.fillColor !=null) { 
      fill.color = stat.fillColor;
   }

   SetBounds(instantiatedStat.minValue, instantiatedStat.maxValue);
   SetValue(instantiatedStat.value);

   // show bar after init
   gameObject.SetActive(true);

}

}
