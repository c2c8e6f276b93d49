/*
 * Tracks keyboard focus across a set of WinForms controls and reports when the group as a whole
 * gains or loses it. Each added control gets a nested Animation record that listens to its
 * GotFocus and LostFocus events and keeps a focus flag. Gaining focus sets the owner's IsAnimating
 * at once, which raises AnimationStarted. Losing focus starts a short background count of
 * unfocused records, and the result is marshalled back to the control's UI thread. IsAnimating is
 * set to false, raising AnimationCompleted, only when every record is unfocused.
 */
namespace Guna.UI2
{
    [System.ComponentModel.ToolboxItem(false)]
    internal class Transition : System.ComponentModel.Component
    {
        private System.ComponentModel.IContainer components;

        public Transition()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registers with the designer container so the container disposes this component.
        /// </summary>
        public Transition(System.ComponentModel.IContainer container)
        {
            container.Add(this);
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing == true)
            {
                // Clearing detaches every focus handler, so tracked controls do not keep firing
                // into a disposed component.
                Clear();
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        public event System.EventHandler AnimationCompleted;
        public event System.EventHandler AnimationStarted;
        private bool isAnimating;
        /// <summary>
        /// Shared with worker threads, which lock on this list while counting.
        /// </summary>
        System.Collections.Generic.List<Transition.Animation> animations = new System.Collections.Generic.List<Guna.UI2.Transition.Animation>();

        public bool IsAnimating //gets a value that determines whether this Transition instance contains animations still running or not
        {
            get { return isAnimating; }
            set
            {
                // Events fire only on a real change, so repeated focus moves within the group
                // raise AnimationStarted once.
                if (isAnimating != value)
                {
                    isAnimating = value;

                    if (value)
                    {
                        if (AnimationStarted != null) AnimationStarted(this, System.EventArgs.Empty);
                    }
                    else {
                        if (AnimationCompleted != null) AnimationCompleted(this, System.EventArgs.Empty);
                    }
                }
            }
        }

        [System.ComponentModel.Browsable(false)]
        public int TransitionCount
        {
            get
            {
                return animations.Count;
            }
        }

        public void Add(System.Windows.Forms.Control control)
        {
            // A control that is already tracked is ignored, so each control has at most one
            // record.
            foreach (Animation anim in animations)
                if (anim.TargetControl == control) return;

            // The new record starts with the group's current state. If that is false, its setter
            // still launches one background count.
            lock (animations) animations.Add(new Animation() { Parent = this, TargetControl = control, HasFocus = this.IsAnimating });
        }

        public void Remove(System.Windows.Forms.Control control)
        {
            Animation _anim = null;
            foreach (Animation anim in animations)
            {
                if (anim.TargetControl == control)
                {
                    anim.TargetControl = null;
                    _anim = anim;
                    break;
                }
            }

            // When no record matches, the list gets a null to remove, and nothing changes.
            lock (animations) animations.Remove(_anim);
        }

        public void Clear()
        {
            foreach(Animation anim in animations)
            {
                // Setting the target to null unhooks its focus events before the record is
                // dropped.
                anim.TargetControl = null;
            }

            lock (animations) animations.Clear();
        }

        private class Animation
        {
            private Transition parent;
            private bool hasFocus;
            private System.Windows.Forms.Control targetControl;

            private void TargetControl_GotFocus(object sender, System.EventArgs e)
            {
                HasFocus = true;
            }

            private void TargetControl_LostFocus(object sender, System.EventArgs e)
            {
                HasFocus = false;
            }

            public Transition Parent  // the Transition instance to which this animation belongs to
            {
                get { return parent; }
                set { parent = value; }
            }

            /// <summary>
            /// Setting true updates the owner synchronously. Setting false defers the decision to a
            /// new thread so that the whole group can be counted.
            /// </summary>
            public bool HasFocus
            {
                get { return hasFocus; }
                set
                {
                    hasFocus = value;
                    if (!value) new System.Threading.Thread(this.CountAndNotify).Start();
                    else parent.IsAnimating = value;
                }
            }

            public System.Windows.Forms.Control TargetControl //gets or sets the target control of the transition
            {
                get { return targetControl; }
                set
                {
                    // Old handlers are detached first, so switching controls never leaves
                    // duplicate subscriptions.
                    if (targetControl != null)
                    {
                        targetControl.GotFocus -= new System.EventHandler(this.TargetControl_GotFocus);
                        targetControl.LostFocus -= new System.EventHandler(this.TargetControl_LostFocus);
                    }

                    targetControl = value;

                    if (targetControl != null)
                    {
                        targetControl.GotFocus += new System.EventHandler(this.TargetControl_GotFocus);
                        targetControl.LostFocus += new System.EventHandler(this.TargetControl_LostFocus);
                    }
                }
            }

            private void UpdateParent(int count, int countOUT)
            {
                // For example, with 3 records of which 2 are unfocused, nothing happens. With 3
                // out of 3 unfocused, the group is reported as no longer animating.
                if (countOUT == count)
                {
                    this.parent.IsAnimating = false;
                    return;
                }
            }

            private void CountAndNotify()
            {
                // The 10 ms wait gives a GotFocus on another tracked control time to set its flag
                // before the count is taken.
                System.Threading.Thread.Sleep(10);
                int count, countOUT = 0;

                // The UI thread adds and removes entries under the same lock.
                lock (parent.animations)
                {
                    count = parent.animations.Count;
                    foreach (Animation animation in parent.animations)
                    {
                        if (!animation.HasFocus) countOUT++;
                    }
                }

                try
                {
                    if (TargetControl!=null) {
                        // Invoke runs UpdateParent on the control's UI thread. Any failure, such
                        // as a control without a handle, is swallowed. A removed record has a null
                        // target and reports nothing.
                        TargetControl.Invoke(new System.Action<int, int>(UpdateParent), new object[] { count, countOUT });
                    }
                }
                catch { }
            }
        }
    }
}
