namespace PelviDor.Dribbling.Scripts.Player
{
    public enum State
    {
        Idle,
        Running,
        Trick,
        Dead
    }
}
