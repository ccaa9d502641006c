// TODO: the run issue writes the behaviour
public enum SplineParamType
{
    Distance
}
