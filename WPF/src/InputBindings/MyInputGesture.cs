/*
 * Matches key presses against a key combination written as text. Setting Keys parses a string such
 * as "Ctrl+S" into a key list. Matches checks a one-key list against the event's own key, and a
 * longer list against the current keyboard state.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace WPF.InputBindings
{
    public class MyInputGesture : InputGesture
    {
        private string _keys;
        /// <summary>
        /// Starts empty, so Matches returns false until Keys is set; it becomes null when Keys is
        /// blank.
        /// </summary>
        private List<Key> _targetKeys = new List<Key>();

        public override bool Matches(object targetElement, InputEventArgs inputEventArgs)
        {
            if (inputEventArgs is KeyEventArgs && _targetKeys != null)
            {
                KeyEventArgs e = inputEventArgs as KeyEventArgs;

                // A single key must be the key this event reports, and it must be down.
                if (_targetKeys.Count == 1)
                {
                    if (e.Key == _targetKeys.First() && e.IsDown)
                    {
                        return true;
                    }
                }
                else if (_targetKeys.Count > 1)
                {
                    // With several keys, each one must be down right now; for example, [LeftCtrl,
                    // S] matches while either Ctrl key and S are held.
                    foreach (Key key in _targetKeys)
                    {
                        if (key == Key.LeftCtrl)
                        {
                            if (Keyboard.IsKeyDown(Key.LeftCtrl) ||
                                Keyboard.IsKeyDown(Key.RightCtrl))
                            {
                                continue;
                            }
                            else
                            {
                                return false;
                            }
                        }

                        if (!Keyboard.IsKeyDown(key))
                        {
                            return false;
                        }
                    }

                    return true;
                }
            }

            return false;
        }

        private List<Key> GetKeys()
        {
            if (string.IsNullOrWhiteSpace(Keys))
            {
                return null;
            }

            var list = new List<Key>();

            // "Ctrl+S" splits into "Ctrl" and "S", giving [LeftCtrl, S]. "Ctrl" is the only alias;
            // every other part must be an exact Key name, or Enum.Parse throws.
            if (Keys.Contains("+"))
            {
                foreach (string keyStr in Keys.Split('+'))
                {
                    if (keyStr == "Ctrl")
                    {
                        list.Add(Key.LeftCtrl);
                    }
                    else
                    {
                        list.Add((Key)(System.Enum.Parse(typeof(Key), keyStr)));
                    }
                }
            }
            else
            {
                list.Add((Key)(System.Enum.Parse(typeof(Key), Keys)));
            }

            return list;
        }

        public string Keys
        {
            get { return _keys; }
            set
            {
                if (_keys != value)
                {
                    // The field is stored before parsing because GetKeys reads it back through
                    // Keys.
                    _keys = value;
                    _targetKeys = GetKeys();
                }
            }
        }
    }
}
