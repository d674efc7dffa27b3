/*
 * Exception for a failed online licensing operation that carries an OperationResultState as well
 * as the error code OnlineOperationFailed. The shorter constructors chain into the three-argument
 * one, using Unknown when no status is given and null when no inner exception is given. Binary
 * serialization stores the status as an int under the key "OperationStatus", and the protected
 * constructor reads it back from that key.
 */
namespace ValteMex.Licensing.Framework
{
   using OnlineOperations;
   using System;
   using System.Runtime.Serialization;
   
   [Serializable]
   class OnlineLicenseOperationFailedException : ValteMexLicensingException
   {
      /// <summary>
      /// Sets only the error code, so OperationStatus keeps the default value of its enum.
      /// </summary>
      public OnlineLicenseOperationFailedException()
      {
         ErrorCode = ErrorCode.OnlineOperationFailed;
      }

      public OnlineLicenseOperationFailedException(string message)
         : this(message, OperationResultState.Unknown)
      {
      
      }

      public OnlineLicenseOperationFailedException(string message, OperationResultState operationStatus)
         : this(message, operationStatus, null)
      {
      }

      public OnlineLicenseOperationFailedException(string message, Exception innerException)
         : this(message, OperationResultState.Unknown, innerException)
      {
      }

      public OnlineLicenseOperationFailedException(string message, OperationResultState operationStatus, Exception innerException)
         : base(message, innerException)
      {
         OperationStatus = operationStatus;
         ErrorCode = ErrorCode.OnlineOperationFailed;
      }

      /// <summary>
      /// Reads the int that GetObjectData wrote and casts it back to the enum, so the two key
      /// strings must stay identical.
      /// </summary>
      protected OnlineLicenseOperationFailedException(SerializationInfo info, StreamingContext context)
         : base(info, context)
      {
         if (info != null)
         {
            OperationStatus = (OperationResultState)info.GetInt32("OperationStatus");
         }
      }

      public override void GetObjectData(SerializationInfo info, StreamingContext context)
      {
         base.GetObjectData(info, context);
         if (info != null)
         {
            info.AddValue("OperationStatus", (int)OperationStatus);
         }
      }

      public OperationResultState OperationStatus
      {
         get;
         private set;
      }
   }
}
