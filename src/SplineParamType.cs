public enum SplineParamType
{
    Distance
}
