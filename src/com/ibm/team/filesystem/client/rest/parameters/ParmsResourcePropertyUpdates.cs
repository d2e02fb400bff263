/*
 * Batches ParmsResourcePropertyChange entries with dilemma handlers for backup, line delimiter,
 * invalid MIME type and invalid properties, plus a pre-operation refresh.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsResourcePropertyUpdates")]
    public class ParmsResourcePropertyUpdates : IValidatingParameterWrapper
    {
        public ParmsResourcePropertyChange[] resourcePropertyChanges;
        public ParmsBackupDilemmaHandler backupDilemmaHandler;
        public ParmsLineDelimiterDilemmaHandler lineDelimiterDilemmaHandler;
        public ParmsInvalidMimeTypeDilemmaHandler invalidMimeTypeDilemmaHandler;
        public ParmsInvalidPropertiesDilemmaHandler invalidPropertiesDilemmaHandler;
        /// <summary>
        /// Named preOpRefresh here, while other request types call a field of the same
        /// ParmsPreOperationRefresh type preoperationRefresh.
        /// </summary>
        public ParmsPreOperationRefresh preOpRefresh;
    }
}
