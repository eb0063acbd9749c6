namespace PelviDor.Dribbling.Scripts.Game {
  public enum StaminaLevel {
    High,
    Low,
    Zero
  }
}
