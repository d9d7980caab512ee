/// <summary>
/// Copies a FreeFitness entry's fitness amount and its begin and end times into a plain object for
/// display, through Initialize.
/// </summary>
public class FitnessVO {

    public FitnessVO() {
    }

    public int fitnessCount { get; set; }
    public int begin { get; set; }
    public int end { get; set; }

    public static FitnessVO Initialize(FreeFitness freeFitness) {
        FitnessVO vo = new FitnessVO() {
            fitnessCount = freeFitness.fitness,
            begin = freeFitness.beginTime,
            end = freeFitness.endTime
        };
        return vo;
    }
}
