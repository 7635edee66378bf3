// Classes that the pages only declare; they need no members.
public class GenericStoreProcedure { }

namespace BusinessLogicLayer
{
    public class ExcelFile { }
}
