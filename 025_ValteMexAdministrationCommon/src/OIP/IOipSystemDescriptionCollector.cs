namespace ValteMex.Administration.Common.OIP
{
    public interface IOipSystemDescriptionCollector
    {
        /// <summary>
        /// Collects single local product information IF there is only one registered product
        /// </summary>
        void CollectIfNeeded();
    }
}
