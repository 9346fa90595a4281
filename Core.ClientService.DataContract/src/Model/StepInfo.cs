namespace Core.Model
{
    /// <summary>
    /// Progress the service reports while a call runs: the step's number within the call and its
    /// percent.
    /// </summary>
    [System.Serializable]
    public class StepInfo
    {
        public int Step { get; set; }
        public double Progress { get; set; }
    }
}
