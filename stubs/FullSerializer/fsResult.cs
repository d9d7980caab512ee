// Stand-in for FullSerializer: fsResult, the outcome of a (de)serialization step with its warning and error messages.
using System;
using System.Collections.Generic;

namespace FullSerializer
{
    public struct fsResult
    {
        /// <summary>
        /// This flag marks failure, so default(fsResult) and new fsResult() count as succeeded
        /// here. FullSerializer stores a success flag instead, so its default value counts as
        /// failed.
        /// </summary>
        private bool _failed;
        private List<string> _messages;

        public static readonly fsResult Success = new fsResult();

        public static fsResult Warn(string warning)
        {
            return new fsResult { _messages = new List<string> { warning } };
        }

        public static fsResult Fail(string error)
        {
            return new fsResult { _failed = true, _messages = new List<string> { error } };
        }

        public bool Succeeded
        {
            get { return !_failed; }
        }

        public bool Failed
        {
            get { return _failed; }
        }

        public bool HasWarnings
        {
            get { return _messages != null && _messages.Count > 0; }
        }

        public string FormattedMessages
        {
            get { return _messages == null ? string.Empty : string.Join(",\n", _messages); }
        }

        // Failed if either failed; the messages of both.
        public fsResult Merge(fsResult other)
        {
            _failed = _failed || other._failed;
            if (other._messages != null && other._messages.Count > 0)
            {
                var messages = new List<string>();
                if (_messages != null)
                {
                    messages.AddRange(_messages);
                }
                messages.AddRange(other._messages);
                _messages = messages;
            }
            return this;
        }

        public static fsResult operator +(fsResult a, fsResult b)
        {
            return a.Merge(b);
        }

        public fsResult AssertSuccess()
        {
            if (_failed)
            {
                throw new Exception(FormattedMessages);
            }
            return this;
        }

        public fsResult AssertSuccessWithoutWarnings()
        {
            if (_failed || HasWarnings)
            {
                throw new Exception(FormattedMessages);
            }
            return this;
        }

        public override string ToString()
        {
            return (_failed ? "Failed" : "Succeeded") + (HasWarnings ? ": " + FormattedMessages : string.Empty);
        }
    }
}
