// Part of the console stand-ins for the Android views: the text console that they print to and take
// answers from. The host reads the lines and hands each to the oldest open question first.
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace SyvaTro.DrivingRangeApp.Platforms.Console
{
    public class PlatformConsole
    {
        private readonly Queue<TaskCompletionSource<string>> _questions = new Queue<TaskCompletionSource<string>>();

        public PlatformConsole(TextWriter output)
        {
            Output = TextWriter.Synchronized(output);
        }

        public TextWriter Output { get; }

        public bool HasQuestion
        {
            get
            {
                lock (_questions)
                {
                    return _questions.Count > 0;
                }
            }
        }

        /// <summary>
        /// Prints the question; the task completes with the next line the host reads, or with
        /// null when the question is dismissed.
        /// </summary>
        public Task<string> AskAsync(string question)
        {
            var answer = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            lock (_questions)
            {
                _questions.Enqueue(answer);
            }

            Output.WriteLine(question);
            return answer.Task;
        }

        /// <summary>
        /// False when no question is open, so the line is the host's.
        /// </summary>
        public bool TryAnswer(string line)
        {
            TaskCompletionSource<string> question;
            lock (_questions)
            {
                if (!_questions.TryDequeue(out question))
                {
                    return false;
                }
            }

            question.SetResult(line);
            return true;
        }

        public void DismissAll()
        {
            while (HasQuestion && TryAnswer(null))
            {
            }
        }
    }
}
