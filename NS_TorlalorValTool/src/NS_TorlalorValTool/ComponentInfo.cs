using System.Collections;

namespace NS_TorlalorValTool
{
   /// <summary>
   /// A module's identification as its PID 243 reply gives it.
   /// </summary>
   public class ComponentInfo
   {
      public byte MID;
      public string ComponentName = string.Empty;
      public string Make = string.Empty;
      public string Model = string.Empty;
   }

   /// <summary>
   /// A multi-section (PID 192) transfer being put together from its sections.
   /// </summary>
   public class MultiSectionMessage
   {
      public byte MID;
      public ushort PID;
      public byte currentSection;
      public byte lastSection;
      public byte numberOfDataBytes;
      public ushort messageLength;
      public ArrayList Message = new ArrayList();
   }
}
