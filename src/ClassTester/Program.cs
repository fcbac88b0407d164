/*
 * Passes the file name, the student count and each question's maximum score from the command line
 * to the workbook creator.
 */
using System.Linq;

namespace ClassTester
{
    class Program
    {
        // ClassTester FILE STUDENTS MAX1 [MAX2 ...]
        static void Main(string[] args)
        {
            ToetsEvalCreator.CreateExcel(args[0], int.Parse(args[1]), args.Skip(2).Select(int.Parse).ToList(), true);
        }
    }
}
