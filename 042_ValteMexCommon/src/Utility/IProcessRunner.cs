namespace ValteMex.Common.Utility
{
    public interface IProcessRunner
    {
        ProcessRunner.Results Run(ProcessRunner.Options options);
    }
}
