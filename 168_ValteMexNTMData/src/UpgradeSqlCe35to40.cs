using ValteMex.NTM.Security.Credentials;
using System;
using System.IO;

namespace ValteMex.NTM.Data
{
  /// <summary>
  /// A stub class that compiles to a console application that is used to move SqlCe databases from 3.5 to 4.0
  /// </summary>
  class UpgradeSqlCe35to40
  {
    // this is a sample launcher that will begin the app
    static void Main(string[] args)
    {

    }

    //conversion method for SQLCE conversion from v35 to v40
    static void upgradeSqlCe35to40()
    {
      foreach (var item in ManagedCredential.EnlistWithFilter("*.sntm").Values)
      {
        Console.WriteLine("Credential found for {0}", item.Target);
      }
    }

    /// <summary>
    /// A class containing code to upgrade SqlCE versions on databases
    /// </summary>
    internal class SqlCeUpgrade
    {
      enum SQLCEVersion { SQLCE20, SQLCE30, SQLCE35, SQLCE40 };

      //simple logic to determine the version of the database
      static private SQLCEVersion DetermineVersion(string filename)
      {

        // the 4 byte sequence at offset 16 in the DB
        // file identifies its version on a little-endian box:
        // SQL CE 2.0 => 0x73616261 (1935762017)
        // SQL CE 3.0 => 0x002DD714 (3004180)
        // SQL CE 3.5 => 0x00357B9D (3505053)
        // SQL CE 4.0 => 0x003D0900 (4000000)
        System.Collections.Generic.Dictionary<int, SQLCEVersion> magicToVersion = new System.Collections.Generic.Dictionary<int, SQLCEVersion>()
        {
            {0x73616261,SQLCEVersion.SQLCE20 },
            {0x002DD714,SQLCEVersion.SQLCE30 },
            {0x00357B9D,SQLCEVersion.SQLCE35 },
            {0x003D0900,SQLCEVersion.SQLCE40 }

        };

        int magicValue = 0;
        try
        {
          using (FileStream fs = new FileStream(filename, FileMode.Open))
          {
            fs.Seek(16, SeekOrigin.Begin);
            using (BinaryReader b = new BinaryReader(fs))
            {
              magicValue = b.ReadInt32();

            }
          }
        }
        catch
        {
          throw;
        }

        if (magicToVersion.ContainsKey(magicValue))

          // Lookup the magic value in the dictionary
          return (magicToVersion[magicValue]);
        else
          throw new ApplicationException("Unable to determine database file version");
      }

    }


  }
}
