/*
 * Builds a page that shows a fixed glossary of insurance terms, each paired with a plain-language
 * answer. The page's constructor loads its XAML layout, passes the named ListFrame element to a
 * shared utility routine, and then fills the FAQsList control with hard-coded FAQ items. Nothing
 * is loaded from outside, and no state is shared with the rest of the program beyond the Utilities
 * singleton call. FAQ is only a row model that holds a term and its explanation for the list to
 * display. The glossary data exists only in this file.
 */
using System.Collections.Generic;
using MiroVio;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiroVio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FAQsPage : ContentPage
    {
        /// <summary>
        /// Does all of its work in the constructor, so the list is filled once when the page is
        /// created and is not rebuilt when the page reappears. Steps run in a fixed order: load the
        /// layout, adjust the frame, then set the data.
        /// </summary>
        public FAQsPage()
        {
            // Must run first, because it creates the elements declared in XAML and assigns the
            // ListFrame and FAQsList fields. If those fields were used before this call, they
            // would still be null and the next lines would throw a NullReferenceException.
            InitializeComponent();
            // Passes true, null and the ListFrame element to a method on the shared Utilities
            // instance. The method's name suggests iOS-specific UI changes, but its body isn't
            // shown here, so what it does to the frame depends on that code. It runs after the
            // layout exists and before the data is set.
            Utilities.Instance.iOSUIChange(true, null, ListFrame);

            // Hands the list control a plain List<FAQ>. A List doesn't raise collection-change
            // notifications, so adding or removing items after this assignment won't update the
            // view; replace ItemsSource instead. Rows appear in exactly the order written here,
            // because nothing sorts the list, and duplicate terms are not merged. For example,
            // "QUOTE" appears twice, once in the middle and once as the last entry, so the list
            // shows two separate QUOTE rows. Many answers end with a trailing space. The strings
            // are shown as written, with no trimming or formatting. The list holds 44 entries in
            // total.
            FAQsList.ItemsSource = new List<FAQ>
            {
                new FAQ { Question = "ADDITIONAL PREMIUM", Answer = "An extra amount you might have to pay, usually because of a change to your car or who's insured on it. "},
                new FAQ { Question = "ANNUAL PREMIUM", Answer = "What you pay every year for your insurance. "},
                new FAQ { Question = "CERTIFICATE", Answer = "It's important to keep your insurance certificate safe, since it's proof that you've taken out insurance for your car, etc."},
                new FAQ { Question = "CLAIM", Answer = "If you have an accident in your car or it gets damaged, you'll need to check if it's covered by your policy, and then make a claim. If it's all in order, then your insurance will pay for a repair or replacement. "},
                new FAQ { Question = "COMPREHENSIVE COVER", Answer = "The highest level of car insurance you can have. It not only covers you for fire, theft and damage to a Third Party or their property, but also for damage to your own vehicle. "},
                new FAQ { Question = "COMPULSORY EXCESS", Answer = "A compulsory excess is the amount of any claim that you are required to pay yourself, and any payment from a claim will be reduced by this amount."},
                new FAQ { Question = "CONDITION", Answer = "A policy rule you need to follow to make sure your insurance is valid. For example, the condition might be that no one under 21 can drive your sports car. "},
                new FAQ { Question = "ENDORSEMENT", Answer = "An extra, written change to your insurance policy. For example, it might say your insurance doesn't cover your car for business purposes (i.e. as a taxi). The endorsement will be shown on your certificate or schedule of insurance. "},
                new FAQ { Question = "EXCESS", Answer = "The amount of money you have to pay towards the cost of any claim you make. There are two types of Excess – a Compulsory Excess and a Voluntary Excess. Your ‘excess(es)’ will be detailed on your Insurance schedule and will depend on your personal circumstances and the type of cover you choose. "},
                new FAQ { Question = "ECOWAS BROWN CARD", Answer = "If you're driving outside Ghana within the ECOWAS region, you need to take this document to prove you have insurance cover. "},
                new FAQ { Question = "FIRE & THEFT", Answer = "Insurance that covers your car, bike or van for damage by fire or if it's stolen. It's one step up from Third Party Only insurance, but doesn't give you as much protection as Comprehensive. To help you choose what level you want, text us on 1234 and we will call you back! "},
                new FAQ { Question = "INDEMNITY", Answer = "Under the terms of your insurance (depending on your cover) if you lose or damage something then an ‘indemnity’ will restore you to the same financial position after the loss/damage as immediately before it took place; in other words it’ll compensate you. "},
                new FAQ { Question = "INSURABLE INTEREST", Answer = "One of the key things about insurance is that you can only take out cover if you stand to suffer a financial loss from an event covered by the insurance policy. In other words you must have an insurable interest to take out a policy. "},
                new FAQ { Question = "INSURANCE", Answer = "This is a service that offers financial compensation for something that may or may not happen. For example, if your car is stolen (and you have cover for this in your car insurance policy) then your insurance company will pay you a sum of money to cover your loss. "},
                new FAQ { Question = "INSURED", Answer = "The person(s) covered by an insurance policy. "},
                new FAQ { Question = "INSURED INCIDENT", Answer = "An incident that is covered by your insurance, something that happens that can give rise to a Claim "},
                new FAQ { Question = "LAPSE", Answer = "If you forget to renew your insurance, it lapses and no longer covers your car, bike or whatever was insured. That shouldn't happen with us, because we give you plenty of notice and reminders when your insurance is due for renewal. "},
                new FAQ { Question = "LIABILITY", Answer = "The legal term for being responsible for injuring someone or damaging their property. "},
                new FAQ { Question = "LOSS", Answer = "Sometimes used instead of claim. "},
                new FAQ { Question = "LOSS ASSESSOR", Answer = "Someone who decides the amount of a claim. For example, if your car is damaged in an accident, the loss assessor will have a look at it and work out how much it would cost to repair, which then becomes the amount of the claim. "},
                new FAQ { Question = "MARKET VALUE", Answer = "What your car, bike, van or house would be worth if it was sold today. For example, if your car has been damaged, we assess its market value as what it was worth immediately before the accident - not what it's worth with all the dents and scrapes! "},
                new FAQ { Question = "MOTOR POLICIES", Answer = "An easy way for people like us in the business to talk about insurance for cars, vans, bikes and so on. "},
                new FAQ { Question = "NAMED DRIVER", Answer = "Anyone named on your policy who isn't the main driver. "},
                new FAQ { Question = "NO CLAIMS BONUS", Answer = "Your reward for being careful and not making a claim. Once you've been insured with us (or another company) for one year without making a claim, you're entitled to a No Claims Bonus , which reduces your premium. "},
                new FAQ { Question = "NON-DISCLOSURE", Answer = "Similar to concealment, where you forget - accidentally or on purpose - to tell us a material fact that could affect your insurance. Unfortunately, it could mean your insurance isn't valid, so please remember to tell us everything relevant. "},
                new FAQ { Question = "PERSONAL ACCIDENT", Answer = "If you or your partner are accidentally injured as a direct result of an accident involving your car your insurer will pay the injured person or their legal representatives the amount shown in your Schedule (only available with our comprehensive cover). "},
                new FAQ { Question = "POLICY", Answer = "The document that gives full details of your insurance - so keep it safe! You can see the sort of information it 'contains by looking at our policy details page." },
                new FAQ { Question = "POLICY HOLDER", Answer = "That's you, when you take out our insurance "},
                new FAQ { Question = "PROPOSAL FORM", Answer = "The document you complete so you can apply for insurance. With us you can fill it in online or if you call us, we'll fill it in for you, over the phone. "},
                new FAQ { Question = "QUOTE", Answer = "The price we say your insurance will cost. As long as you've told us all the details, what we quote is what you'll pay. "},
                new FAQ { Question = "RENEWAL NOTICE", Answer = "A reminder that your insurance will run out soon, and that you need to renew it. Don't worry, we never forgets when it's time for renewal. "},
                new FAQ { Question = "SCHEDULE", Answer = "The document that describes the specific terms of your insurance. The policy tells you the general terms, while the schedule shows the details that are unique to you, such as any extra excess or conditions. "},
                new FAQ { Question = "SETTLEMENT", Answer = "This is the amount you are paid for a Claim. Settlement happens when an insurer pays a claim and the claim is effectively closed. The Settlement will usually be the amount agreed, less any Excess. "},
                new FAQ { Question = "SUBROGATION", Answer = "This is the substitution of one claim for another, for example an insurer who has indemnified a policyholder can take over any legal rights the policyholder may have had in respect of that particular claim."},
                new FAQ { Question = "SUM INSURED", Answer = "This is the maximum an insurance company will pay for a claim. "},
                new FAQ { Question = "THIRD PARTY", Answer = "Someone involved in a claim who isn't you, the policyholder or us, the insurer."},
                new FAQ { Question = "THIRD PARTY ONLY", Answer = "By law, this is the minimum insurance you can have for your car, bike or van. It just covers you against injuring someone or damaging their property."},
                new FAQ { Question = "TOTAL LOSS", Answer = "The same as a write off: when your car, bike or van is so badly damaged it would cost more to repair than it's worth (its market value), it's described as a total loss. Rather than pay to fix the unfixable, we'll give you a cheque instead."},
                new FAQ { Question = "UNDERWRITER", Answer = "A person (or usually a company) who decides if they're going to take on an insurance risk, and what it will cost to insure. "},
                new FAQ { Question = "UTMOST GOOD FAITH", Answer = "This refers to a principle of insurance. It means that insurance relies on the fact that anyone who applies for insurance gives all relevant information to the insurer. See also Material Facts and Duty of Disclosure. "},
                new FAQ { Question = "WRITE-OFF", Answer = "Another way of saying total loss: your car, bike or van is so badly damaged it would cost more to repair than it's worth. "},
                new FAQ { Question = "QUOTE", Answer = "This is the process of obtaining a price from an insurer and the amount an insurer intends to charge you for the stated period of time based on the information you’ve given, in addition to any other stated assumptions. "},
            };
        }
    }
        /// <summary>
        /// Plain data holder for one glossary row, declared at namespace level in MiroVio.Views
        /// rather than nested inside the page class. It has no constructor, logic or validation, so
        /// either property may be null if an entry leaves it out. Every entry in the page's list
        /// sets both properties through an object initializer.
        /// </summary>
        public class FAQ
        {
            /// <summary>
            /// Holds the glossary term, written in upper case in every shown entry. It is an
            /// auto-property without change notification, so reassigning it after the row is
            /// displayed won't refresh that row on screen. Terms are not required to be unique
            /// across the list.
            /// </summary>
            public string Question { get; set; }
            /// <summary>
            /// Holds the explanation shown for the term. Like Question, it has no change
            /// notification and no length limit, and values are stored exactly as given, including
            /// any trailing spaces. Some answers refer to other terms by name, such as Material
            /// Facts or Excess, but those links exist only as plain text inside the strings.
            /// </summary>
            public string Answer { get; set; }
        }
}
